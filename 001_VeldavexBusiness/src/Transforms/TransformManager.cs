/*
 * Supplies the pieces of the page-to-XML pipeline: XSLT stylesheets loaded from embedded resource
 * strings, reader and writer settings, HTML normalization, and XSLT or regex transforms. Callers
 * such as TvProgramSiteParser call Normalize to turn loose HTML into well-formed XML text. They
 * then call ApplyTransformation with a stylesheet from CreateTransform to get an XmlDataDef.
 * Failures in Normalize, ApplyTransformation and RegexTransform are logged and rethrown wrapped,
 * with the original as the inner exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Xsl;
using HtmlAgilityPack;
using Veldavex.Business.Logging;
using Veldavex.Business.Model;
using Veldavex.Business.Persistence;

namespace Veldavex.Business.Transforms
{
    public class TransformManager
    {
        // directories
        private const string DayTransform = @"Transforms\Xslts\Day.xsl";
        private const string LoginTransform = @"Transforms\Xslts\Login.xsl";
        private const string TvProgTransform = @"Transforms\Xslts\TvProg.xsl";
        private const string LiveTransform = @"Transforms\Xslts\Online.xsl";
        

        /// <summary>
        /// Shared instance; it holds no state, so one object serves all callers.
        /// </summary>
        public static readonly TransformManager Instance = new TransformManager();

        public XmlWriterSettings CreateXmlWriterSettings(Encoding encoding)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // Auto conformance lets the writer accept whatever the stylesheet emits, whether a
            // full document or a fragment.
            settings.ConformanceLevel = ConformanceLevel.Auto;
            settings.Encoding = encoding;
            settings.Indent = true;
            return settings;
        }

        public XmlReaderSettings CreateXmlReaderSettings()
        {
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // DTDs are allowed, so input carrying a DOCTYPE is read rather than rejected, and the
            // null resolver keeps external DTDs and entities from being fetched.
            readerSettings.ProhibitDtd = false;
            readerSettings.XmlResolver = null;
            return readerSettings;
        }

        /// <summary>
        /// Each call compiles a new stylesheet from the resource text; an enum value without a case
        /// is logged and throws ArgumentOutOfRangeException.
        /// </summary>
        public XslCompiledTransform CreateTransform(TransformType type)
        {
            PersistanceManager pm = PersistanceManager.Instance;
            switch (type)
            {
                case TransformType.Login:
                    return pm.LoadStyleSheet(Properties.Resources.Login);
                case TransformType.TvProg:
                    return pm.LoadStyleSheet(Properties.Resources.TvProg);
                case TransformType.Day:
                    return pm.LoadStyleSheet(Properties.Resources.Day);
                case TransformType.Live:
                    return pm.LoadStyleSheet(Properties.Resources.Live);
                default:
                    string error = "Invalid TransformType " + type;
                    LogManager.Error(error);
                    throw new ArgumentOutOfRangeException(error);
            }
        }

        public XmlDataDef ApplyTransformation(RawDataDef input, Encoding encoding, XslCompiledTransform transform,
            XmlReaderSettings readerSettings, XmlWriterSettings xmlSettings)
        {
            MemoryStream memoryStream = null;
            try
            {
                memoryStream = new MemoryStream();
                XmlReader xmlReader = XmlReader.Create(new StringReader(input.RawData), readerSettings);

                // Disposing the writer flushes its output into memoryStream before the stream is
                // read; the stream itself stays open because CloseOutput is left at its default of
                // false.
                using (XmlWriter xmlWriter = XmlWriter.Create(memoryStream, xmlSettings))
                {
                    transform.Transform(xmlReader, xmlWriter);
                }

                // XmlDataDef rewinds the stream and decodes it with the encoding the writer used,
                // so the two must match.
                XmlDataDef data = new XmlDataDef(memoryStream, encoding);
                return data;
            }
            catch (Exception e)
            {
                string error = "Error while applying a transformation";
                LogManager.Error(error + e);
                // Any failure, including malformed input or stylesheet errors, becomes a plain
                // Exception holding the original.
                throw new Exception(error, e);
            }
        }

        public RawDataDef Normalize(RawDataDef input)
        {
            StringWriter writer;
            try
            {
                writer = new StringWriter();
                HtmlDocument doc = new HtmlDocument();
                // HtmlAgilityPack tolerates unclosed and misnested tags that an XML parser would
                // reject.
                doc.LoadHtml(input.RawData);
                // Set before Save, where it takes effect, so the text written is XML rather than
                // HTML.
                doc.OptionOutputAsXml = true;
                doc.Save(writer);
            }
            catch (Exception e)
            {
                string error = "Error during normalization. ";
                LogManager.Error(error + e);
                throw new ApplicationException(error, e);
            }

            // Built outside the try, so only parse or save errors are wrapped.
            RawDataDef normalized = new RawDataDef(writer.ToString());
            return normalized;
        }

        /// <summary>
        /// Builds a data root and, for each pattern, takes only its first match, adding an element
        /// named by the group name with the text of the group value. For example, the pattern
        /// (?&lt;name&gt;title)=(?&lt;value&gt;\w+) on "title=News" adds a title element with the
        /// text News. Patterns that do not match add nothing.
        /// </summary>
        public XmlDataDef RegexTransform(RawDataDef input, List<string> patterns)
        {
            XmlDocument doc;
            try
            {
                doc = new XmlDocument();
                XmlNode data = doc.AppendChild(doc.CreateNode(XmlNodeType.Element, "data", string.Empty));

                foreach (string pattern in patterns)
                {
                    // Patterns are compiled anew on each call; an invalid pattern throws and is
                    // wrapped below.
                    Regex regex = new Regex(pattern);
                    Match match = regex.Match(input.RawData);
                    if (match.Success)
                    {
                        var node = doc.CreateNode(XmlNodeType.Element, match.Groups["name"].Value, string.Empty);
                        node.InnerText = match.Groups["value"].Value;
                        data.AppendChild(node);
                    }
                }
            }
            catch (Exception e)
            {
                string error = "Error during regex transform. ";
                LogManager.Error(error + e);
                throw new ApplicationException(error, e);
            }
            
            return new XmlDataDef(doc);
        }
    }
}
