/*
 * Collects field name/value pairs and writes them to a caller-supplied stream as an indented XFDF
 * XML document. AddEntry fills a dictionary that WriteXfdf later walks, writing one field element
 * per entry with its value elements. A files element follows, whose href is the file name given to
 * the constructor. Entries must be added before WriteXfdf is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using LanvoDex;
using LanvoDex.Widget;

namespace LanvoDex.Widget
{
    public class XFdfDocument
    {
        private Dictionary<object, object> entries = new Dictionary<object, object>();
        private string fileName = "";
        public XFdfDocument(string filename)
        {
            fileName = filename;
        }

        /// <summary>
        /// Keys use the dictionary's default equality, so adding the same key twice throws
        /// ArgumentException.
        /// </summary>
        internal void AddEntry(object key, object value)
        {
            entries.Add(key, value);
        }

        internal void WriteXfdf(Stream stream)
        {
            // A UTF8Encoding built with no arguments writes no byte-order mark.
            XmlTextWriter xw = new XmlTextWriter(stream, new UTF8Encoding());
            xw.Formatting = Formatting.Indented;
            xw.WriteStartDocument();
            // ToLower gives the lowercase element names xfdf and fields.
            xw.WriteStartElement("XFDF".ToLower());
            xw.WriteAttributeString("xmlns", null, null, "xmlns");
            xw.WriteAttributeString("xfdf", "xfdf", null, "xfdf");
            xw.WriteStartElement("Fields".ToLower());
            foreach (KeyValuePair<object, object> obj in entries)
            {
                xw.WriteStartElement("Field");
                xw.WriteAttributeString("Name".ToLower(), obj.Key.ToString());
                if (obj.Value.GetType().Name == "Dictionary`2")
                {
                    PdfArray array = obj.Value as PdfArray;
                    foreach (PdfString item in array)
                    {
                        xw.WriteStartElement("Value");
                        xw.WriteString(item.GetText().ToString());
                        xw.WriteEndElement();
                    }
                }
                else
                {
                    xw.WriteStartElement("Value");
                    // Other values become a single value element holding their ToString text.
                    xw.WriteString(obj.Value.ToString());
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
            }
            xw.WriteEndElement();
            // The files element sits inside the root as a sibling of fields, after fields is
            // closed.
            xw.WriteStartElement("Files");
            xw.WriteAttributeString("href", fileName);
            xw.WriteEndElement();
            xw.WriteEndElement();
            xw.WriteEndDocument();
            // Flush pushes the buffered XML into the stream, but the writer is never closed, so
            // the stream stays open for the caller.
            xw.Flush();
        }

    }
}
