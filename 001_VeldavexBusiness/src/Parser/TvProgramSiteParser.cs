/*
 * Turns a fetched TV programme page into a ProgramDefList. Parse runs the raw text through the
 * Preprocessor hook, HTML-to-XML normalization, the TvProg XSLT and the Postprocessor hook, in
 * that order. It then reads each day/item element of the result into a ProgramDef.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using Veldavex.Business.Model;
using Veldavex.Business.Services;
using Veldavex.Business.Transforms;

namespace Veldavex.Business.Parser
{
    public class TvProgramSiteParser : SiteParserBase, ISiteParser
    {
        public object Parse(SiteResponse response)
        {
            var encoding = response.Encoding;
            RawDataDef rawData = response.Data;
            TransformManager manager = TransformManager.Instance;
            XslCompiledTransform transform = manager.CreateTransform(TransformType.TvProg);
            XmlReaderSettings readerSettings = manager.CreateXmlReaderSettings();
            XmlWriterSettings writerSettings = manager.CreateXmlWriterSettings(encoding);
            // Must run before Normalize, which copies the text into a new RawDataDef, so later
            // edits to rawData would not reach the transform.
            Preprocessor(rawData);                  // preprocessor
            RawDataDef normalized = manager.Normalize(rawData);
            XmlDataDef transformed = manager.ApplyTransformation(normalized, encoding, transform, readerSettings, writerSettings);
            Postprocessor(transformed);             // postprocessor
            return CreateProgramListFromXml(transformed);
        }

        private ProgramDefList CreateProgramListFromXml(XmlDataDef xml)
        {
            var programList = new ProgramDefList();
            // The path is relative to the document node, so the transform output must have a day
            // root element.
            foreach (XmlNode programNode in xml.XmlData.SelectNodes("day/item"))
            {
                var program = new ProgramDef();
                // Each item gets a new Guid, so parsing the same page twice yields different ids.
                program.Guid = Guid.NewGuid();
                // Each item needs date, name, channel, url and highurl children; if one is
                // missing, SelectSingleNode returns null and reading InnerText throws.
                // DateTime.Parse uses the current culture.
                program.Date = DateTime.Parse(programNode.SelectSingleNode("date").InnerText);
                program.Name = programNode.SelectSingleNode("name").InnerText;
                program.Channel = programNode.SelectSingleNode("channel").InnerText;
                program.VideoUrl = programNode.SelectSingleNode("url").InnerText;
                program.HighResVideoUrl = programNode.SelectSingleNode("highurl").InnerText;
                program.Length = TimeSpan.Zero;
                programList.Add(program);
            }

            return programList;
        }
    }
}
