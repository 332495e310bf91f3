/*
 * One program entry built by the site parsers. The day parser fills a fresh Guid, date, name,
 * image and video links, length and description; the live parser fills only Guid, name, video
 * link, today's date and a zero length.
 */
using System;

namespace Veldavex.Business.Model
{
    public class ProgramDef : DefBase
    {
        public Guid Guid
        {
            get;
            set;
        }

        public DateTime Date
        {
            get;
            set;
        }

        public string Channel
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string ImageUrl
        {
            get;
            set;
        }

        public string VideoUrl
        {
            get;
            set;
        }


        public string HighResVideoUrl
        {
            get;
            set;
        }


        public TimeSpan Length
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }
    }
}
