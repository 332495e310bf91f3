using System;
using System.Text;
using System.Xml;

using Veldavex.Business.Model;
using Veldavex.Business.Services;
using Veldavex.Business.Transforms;

namespace Veldavex.Business.Parser
{
    /// <summary>
    /// Parses the Veldavex live site
    /// </summary>
    public class LiveParser : SiteParserBase, ISiteParser
    {
        #region Methods


        #region Parsing
        /// <summary>
        /// Begins the parsing process
        /// </summary>
        /// <returns></returns>
        public object Parse(SiteResponse response)
        {
            var encoding = response.Encoding;
            var data = response.Data;

            TransformManager transformManager = TransformManager.Instance;

            // The live transform must output live/item elements, each holding name and url
            // children.
            var transform = transformManager.CreateTransform(TransformType.Live);
            var readerSettings = transformManager.CreateXmlReaderSettings();
            var writerSettings = transformManager.CreateXmlWriterSettings(encoding);

            // 1. Pre-process the site data
            Preprocessor(data);

            // 2. Normalize the data
            var normalizedData = transformManager.Normalize(data);

            // 3. Transform the normalized site data
            var xml = transformManager.ApplyTransformation(normalizedData, encoding, transform, readerSettings, writerSettings);
            Postprocessor(xml);
            // 4. Create a program from the returned xml
            return CreateProgramListFromXml(xml);

        }


        /// <summary>
        /// Creates a program object from the XML
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private ProgramDefList CreateProgramListFromXml(XmlDataDef xml)
        {
            var list = new ProgramDefList();
            ProgramDef program;

            // Live items get today's date and zero length. Image and description are never set.
            foreach (XmlNode itemNode in xml.XmlData.SelectNodes("live/item"))
            {
                program = new ProgramDef();
                program.Guid = Guid.NewGuid();
                program.Name = itemNode.SelectSingleNode("name").InnerText;
                // Uses the local date at parse time, not a date from the page.
                program.Date = DateTime.Today;
                program.VideoUrl = itemNode.SelectSingleNode("url").InnerText;
                program.Length = TimeSpan.Zero;

                list.Add(program);
            }

            return list;
        }

        /// <summary>
        /// Gets the number of lines in a string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static int NumOfLines(string value)
        {
            // Counts pieces split on '\n': "a\nb" gives 2 and an empty string gives 1.
            return value.Split('\n').Length;
        }

        /// <summary>
        /// Parses the description of the program, removing other texts
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        private static string ParseDescription(string description)
        {
            // Five lines or fewer are taken to hold no description.
            if (NumOfLines(description) <= 5)
            {
                return string.Empty;
            }

            var indexNewline = description.Length;
            var parsedDescription = string.Empty;

            // Steps back over the last three CRLFs, so the result is the final three lines.
            // Example: "a\r\nb\r\nc\r\nd\r\ne\r\nf" gives "d\r\ne\r\nf".
            for (int i = 0; i < 3; i++)
            {
                indexNewline = description.Substring(0, indexNewline).LastIndexOf("\r\n");
            }

            indexNewline += 2;

            parsedDescription = description.Substring(indexNewline, description.Length - indexNewline);

            return parsedDescription;
        }


        /// <summary>
        /// Parses length of the program
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static TimeSpan ParseLength(string value)
        {
            // The length is the text between the first ": " and the next CRLF. With no CRLF after
            // it, Substring throws.
            var startIndex = value.IndexOf(": ") + ": ".Length;
            var endIndex = value.Substring(startIndex, value.Length - startIndex).IndexOf("\r\n");
            var length = value.Substring(startIndex, endIndex);

            return LengthHelper.Parse(length.Trim());
        }

        #endregion


        #endregion
    }
}
