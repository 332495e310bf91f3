using System;
using System.Text;
using System.Xml;

using Veldavex.Business.Model;
using Veldavex.Business.Services;
using Veldavex.Business.Transforms;

namespace Veldavex.Business.Parser
{
    /// <summary>
    /// Parses the Veldavex day site
    /// </summary>
    public class DaySiteParser : SiteParserBase, ISiteParser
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

            // The day transform must output day/item elements, each holding date, name, image, url
            // and para children.
            var transform = transformManager.CreateTransform(TransformType.Day);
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
        private static ProgramDefList CreateProgramListFromXml(XmlDataDef xml)
        {
            var list = new ProgramDefList();
            ProgramDef program;

            foreach (XmlNode itemNode in xml.XmlData.SelectNodes("day/item"))
            {
                program = new ProgramDef();
                program.Guid = Guid.NewGuid();
                // Parsed with the current culture, so the date format must match the machine's
                // settings.
                program.Date = DateTime.Parse(itemNode.SelectSingleNode("date").InnerText);
                program.Name = itemNode.SelectSingleNode("name").InnerText;
                program.ImageUrl = itemNode.SelectSingleNode("image").InnerText;
                program.VideoUrl = itemNode.SelectSingleNode("url").InnerText;
                
                // A bad length line is logged and gives zero length instead of dropping the
                // programme.
                try
                {
                    program.Length = ParseLength(itemNode.SelectSingleNode("para").InnerText);
                }
                catch (Exception exc)
                {
                    Logging.LogManager.Error("Error while parsing a length of the program: " + exc);
                    program.Length = TimeSpan.Zero;
                }

                // Para is read twice: its length line comes from ParseLength and its last three
                // lines from ParseDescription.
                program.Description = ParseDescription(itemNode.SelectSingleNode("para").InnerText);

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

            // Steps back over the last three line breaks (LF or CRLF), so the result is the final
            // three lines.
            for (int i=0; i < 3; i ++)
            {
                indexNewline = description.Substring(0, indexNewline).LastIndexOf('\n');
            }

            indexNewline += 1;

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
            // The text between the first ": " and the next line break is trimmed and passed to
            // LengthHelper. A missing line break throws, which the caller catches.
            var startIndex = value.IndexOf(": ") + ": ".Length;
            var endIndex = value.Substring(startIndex, value.Length - startIndex).IndexOf('\n');
            var length = value.Substring(startIndex, endIndex);

            return LengthHelper.Parse(length.Trim());
        }

        #endregion


        #endregion
    }
}
