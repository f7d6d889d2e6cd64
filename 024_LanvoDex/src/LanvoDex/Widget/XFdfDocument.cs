/*
 * Collects key/value entries in memory and writes them as indented UTF-8 XML to a caller-supplied
 * stream, followed by an element carrying the constructor string as an attribute. Each entry
 * becomes an element with its key as an attribute. Values whose runtime type name matches a given
 * string are read as arrays of PdfString and yield one child per item; other values yield one
 * child holding their ToString text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace LanvoDex.Widget
{
    public class XFdfDocument
    {
        #region Feilds

        /// <summary>
        /// Dictionary.Add throws on a duplicate or null key, so each key may be added once.
        /// </summary>
        private Dictionary<object, object> entries = new Dictionary<object, object>();
        private string dir = "";

        #endregion
        #region Constructors
        public XFdfDocument(string filename)
        {
            dir = filename;
        }
        #endregion
        #region Methods
        internal void AddEntry(object key, object value)
        {
            entries.Add(key, value);
        }

        internal void WriteXml(Stream stream)
        {
            XmlTextWriter writer;

            writer = new XmlTextWriter(stream, new UTF8Encoding());
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement(Actions.PdfNamedAction.DecodeString("", 0).ToLower());
            writer.WriteAttributeString(Actions.PdfNamedAction.DecodeString("", 0), null, null, Actions.PdfNamedAction.DecodeString("", 0));
            writer.WriteAttributeString(Actions.PdfNamedAction.DecodeString("", 0), Actions.PdfNamedAction.DecodeString("", 0), null, Actions.PdfNamedAction.DecodeString("", 0));
            writer.WriteStartElement(Actions.PdfNamedAction.DecodeString("", 0).ToLower());
            foreach (KeyValuePair<object, object> value in entries) 
            {
                writer.WriteStartElement(Actions.PdfNamedAction.DecodeString("", 0));
                writer.WriteAttributeString(Actions.PdfNamedAction.DecodeString("", 0).ToLower(), value.Key.ToString());
                // Matching on the exact type name sends subclasses with another name to the else
                // branch.
                if (value.Value.GetType().Name == Actions.PdfNamedAction.DecodeString("", 0))
                {
                    PdfArray array = value.Value as PdfArray;
                    // Every array item must be a PdfString, or the foreach cast throws
                    // InvalidCastException.
                    foreach (PdfString obj in array) 
                    {
                        writer.WriteStartElement(Actions.PdfNamedAction.DecodeString("", 0));
                        writer.WriteString(obj.ReadText().ToString());
                        writer.WriteEndElement();
                    }
                }
                else
                {
                    writer.WriteStartElement(Actions.PdfNamedAction.DecodeString("", 0));
                    writer.WriteString(value.Value.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // Closing the entry wrapper here makes the next element its sibling inside the root.
            writer.WriteEndElement();
            writer.WriteStartElement(Actions.PdfNamedAction.DecodeString("", 0));
            writer.WriteAttributeString(Actions.PdfNamedAction.DecodeString("", 0), dir);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Flushing pushes buffered output to the stream, which is not closed and stays with
            // the caller.
            writer.Flush();
        }
        #endregion

    }
}
