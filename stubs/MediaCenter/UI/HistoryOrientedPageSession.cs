// Stand-in for Media Center's page session. It resolves a page's resx:// source to the embedded
// resource it names and keeps the page, with the properties handed to it, for the host to show.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace Microsoft.MediaCenter.UI
{
    public class HistoryOrientedPageSession
    {
        /// <summary>
        /// The session that opened the last page.
        /// </summary>
        public static HistoryOrientedPageSession Current { get; private set; }

        public string Source { get; private set; }

        public IDictionary<string, object> Properties { get; private set; }

        /// <summary>
        /// Opens resx://Assembly/ResourcesBaseName/ResourceName with its properties.
        /// </summary>
        public void GoToPage(string source, IDictionary<string, object> uiProperties)
        {
            string[] parts = source.Substring("resx://".Length).Split('/');
            var resources = new ResourceManager(parts[1], Assembly.Load(parts[0]));
            if (!(resources.GetObject(parts[2]) is byte[]))
            {
                throw new ArgumentException("No page resource " + source, "source");
            }

            Source = source;
            Properties = uiProperties;
            Current = this;
        }
    }
}
