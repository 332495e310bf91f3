/*
 * Wraps an XmlDocument built from an existing document, an XML string or a stream; malformed text
 * makes LoadXml throw.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace Veldavex.Business.Model
{
    public class XmlDataDef : DefBase
    {
        public XmlDataDef(XmlDocument doc)
        {
            XmlData = doc;
        }

        public XmlDataDef(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlData = doc;
        }

        public XmlDataDef(Stream stream, Encoding encoding)
        {
            // Rewinds first, so a stream that was just written, as in ApplyTransformation, is read
            // from its start; the stream must be seekable.
            stream.Seek(0, SeekOrigin.Begin);
            StreamReader reader = new StreamReader(stream, encoding);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(reader.ReadToEnd());

            XmlData = doc;
        }

        public XmlDocument XmlData { get; set; }
    }
}
