/*
 * Carries a day and a URL for a day-page request; HttpFacade.GetData reads only Url from it.
 */
using System;

namespace Veldavex.Business.Services
{
    public class SiteDayRequest : ServiceRequest
    {
        public DateTime Day
        {
            get;
            set;
        }

        /// <summary>
        /// The url of the request
        /// </summary>
        public string Url
        {
            get;
            set;
        }


        public SiteDayRequest(DateTime day, string url)
        {
            Day = day;
            Url = url;
        }
    }
}
