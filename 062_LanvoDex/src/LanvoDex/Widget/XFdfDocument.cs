/*
 * Collects key/value entries and writes them to a stream as indented UTF-8 XML, ending with an
 * element that carries the file name given to the constructor. Entries go out in dictionary
 * enumeration order, each as its own element with the key as an attribute. Array values produce
 * one child element per string item, and other values produce a single child holding their
 * ToString text. Element and attribute names come from PdfNamedAction.DecryptString at write time.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using LanvoDex.Actions;

namespace LanvoDex.Widget
{
    public class XFdfDocument
    {
        private Dictionary<object, object> _xfdf = new Dictionary<object, object>();
        private string _filename = "";

        public XFdfDocument(string filename)
        {
            _filename = filename;
        }

        internal void AddEntry(object key, object value)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so each key can be added
            // only once.
            _xfdf.Add(key, value);
        }

        internal void Save(Stream output)
        {
            // The parameterless UTF8Encoding writes no byte-order mark.
            XmlTextWriter writer = new XmlTextWriter(output, new UTF8Encoding());
            writer.Formatting = Formatting.Indented;

            writer.WriteStartDocument();
            writer.WriteStartElement(PdfNamedAction.DecryptString("û\ue093ᛋ", 7).ToLower());
            writer.WriteAttributeString(PdfNamedAction.DecryptString(@"_📂\_ﭑ", 7), null, null, PdfNamedAction.DecryptString("üß🌾", 7));
            writer.WriteAttributeString(PdfNamedAction.DecryptString("ᤣ", 7), PdfNamedAction.DecryptString("🏝ù\ue1c7", 7), null, PdfNamedAction.DecryptString("꾢", 7));

            writer.WriteStartElement(PdfNamedAction.DecryptString("생", 7).ToLower());
            foreach (KeyValuePair<object, object> pair in _xfdf)
            {
                writer.WriteStartElement(PdfNamedAction.DecryptString("", 7));
                writer.WriteAttributeString(PdfNamedAction.DecryptString("", 7).ToLower(), pair.Key.ToString());
                // Matches on the runtime type's name as a string, so a derived or differently
                // named type falls to the ToString branch.
                if (pair.Value.GetType().Name == PdfNamedAction.DecryptString("\ue320\ue815\uf7af\ue160", 7))
                {
                    PdfBoxArray values = pair.Value as PdfBoxArray;
                    foreach (object item in values)
                    {
                        // Each array item must be a PdfString, or this cast throws.
                        PdfString text = (PdfString)item;
                        writer.WriteStartElement(PdfNamedAction.DecryptString("", 7));
                        writer.WriteString(text.Text.ToString());
                        writer.WriteEndElement();
                    }
                }
                else
                {
                    writer.WriteStartElement(PdfNamedAction.DecryptString("쬎", 7));
                    writer.WriteString(pair.Value.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // Closes the collection element opened before the loop.
            writer.WriteEndElement();

            writer.WriteStartElement(PdfNamedAction.DecryptString("ꞎ", 7));
            writer.WriteAttributeString(PdfNamedAction.DecryptString("璏", 7), _filename);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Flushes without closing the writer, so the caller keeps ownership of the output
            // stream.
            writer.Flush();
        }
    }


}
