/*
 * Exposes a ProgramDef's fields as bindable string properties for the UI. Every property accessor
 * first calls EnsureProgramInfo, so an item made with the parameterless constructor or a null def
 * gets an empty ProgramDef on first access instead of failing.
 */
using System;
using Microsoft.MediaCenter.UI;
using Veldavex.Business.Model;

namespace Veldavex.Presentation.MediaCenter
{
    public class ProgramItem : ModelItem
    {
        #region Public properties

        public string ProgramName
        {
            get
            {
                EnsureProgramInfo();
                return ProgramInfo.Name;
            }
            set
            {
                EnsureProgramInfo();
                ProgramInfo.Name = value;
            }
        }

        public string Date
        {
            get
            {
                EnsureProgramInfo();
                // Formats with the current culture's short date pattern, so any time of day is
                // dropped; writing that string back through the setter yields midnight of the same
                // day.
                return ProgramInfo.Date.ToShortDateString();
            }
            set
            {
                EnsureProgramInfo();
                // DateTime.Parse reads the text with the current culture and throws
                // FormatException if it cannot be parsed, leaving the stored date unchanged.
                ProgramInfo.Date = DateTime.Parse(value);
            }
        }

        public string Description
        {
            get
            {
                EnsureProgramInfo();
                return ProgramInfo.Description;
            }
            set
            {
                EnsureProgramInfo();
                ProgramInfo.Description = value;
            }
        }

        public string ImageUrl
        {
            get
            {
                EnsureProgramInfo();
                return ProgramInfo.ImageUrl;
            }
            set
            {
                EnsureProgramInfo();
                ProgramInfo.ImageUrl = value;
            }
        }

        public string VideoUrl
        {
            get
            {
                EnsureProgramInfo();
                return ProgramInfo.VideoUrl;
            }
            set
            {
                EnsureProgramInfo();
                ProgramInfo.VideoUrl = value;
            }
        }

        public string HighResVideoUrl
        {
            get
            {
                EnsureProgramInfo();
                return ProgramInfo.HighResVideoUrl;
            }
            set
            {
                EnsureProgramInfo();
                ProgramInfo.HighResVideoUrl = value;
            }
        }

        public ProgramDef ProgramInfo
        {
            get;
            set;
        }

        #endregion


        public ProgramItem()
        {
        }

        public ProgramItem(ProgramDef def)
        {
            this.ProgramInfo = def;
        }

        /// <summary>
        /// Lazily creates the backing ProgramDef; it only replaces null, so a def passed to the
        /// constructor is never overwritten.
        /// </summary>
        private void EnsureProgramInfo()
        {
            if (ProgramInfo == null)
            {
                ProgramInfo = new ProgramDef();
            }
        }
    }
}
