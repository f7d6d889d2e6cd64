/*
 * Tests a character format for any of nine property keys and writes a fixed, nested element tree
 * through the shared xmlWriter field. The two methods don't call each other. WriteFormattingXml
 * needs xmlWriter to be open and positioned where a new element may start.
 */
using System;
using WelriTec.Formatting;

partial class WordXmlWriter : IDisposable {
    /// <summary>
    /// A null format yields false. Otherwise the result is true when HasValue reports true for at
    /// least one of keys 68, 69, 70, 61, 225, 226, 227, 228 or 72.
    /// </summary>
    private bool HasAnyFormatting(CharacterFormat format)
    {
        if(format != null) {
            // The || chain short-circuits, so key order only changes how many lookups run. If key
            // 68 is set, the other eight are never queried.
            if(format.HasValue(68) || format.HasValue(69) || format.HasValue(70) || format.HasValue(61) || format.HasValue(225) || format.HasValue(226) || format.HasValue(227) || format.HasValue(228) || format.HasValue(72)) {
                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }
    /// <summary>
    /// Emits one outer element holding three children, four levels deep. Every start is closed
    /// inside its own brace block, so the writer returns to the depth it began at.
    /// </summary>
    private void WriteFormattingXml()
    {
        // The three-argument overload takes prefix, local name and namespace. The two-argument
        // calls below take local name and namespace. The three-argument attribute calls take local
        // name, namespace and value.
        this.xmlWriter.WriteStartElement("", "", "");
        this.xmlWriter.WriteAttributeString("", "", "");
        this.xmlWriter.WriteAttributeString("", "", "");
        {
            this.xmlWriter.WriteStartElement("", "");
            this.xmlWriter.WriteAttributeString("", "", "");
            this.xmlWriter.WriteEndElement();
        }
        {
            this.xmlWriter.WriteStartElement("", "");
            this.xmlWriter.WriteAttributeString("", "", "");
            this.xmlWriter.WriteEndElement();
        }
        {
            // This third child holds a two-attribute element followed by a container of five
            // entries.
            this.xmlWriter.WriteStartElement("", "");
            {
                this.xmlWriter.WriteStartElement("", "");
                this.xmlWriter.WriteAttributeString("", "", "");
                this.xmlWriter.WriteAttributeString("", "", "");
                this.xmlWriter.WriteEndElement();
            }
            {
                this.xmlWriter.WriteStartElement("", "");
                {
                    // Each of the five entries carries four attributes.
                    this.xmlWriter.WriteStartElement("", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteEndElement();
                }
                {
                    this.xmlWriter.WriteStartElement("", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteEndElement();
                }
                {
                    this.xmlWriter.WriteStartElement("", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteEndElement();
                }
                {
                    this.xmlWriter.WriteStartElement("", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteEndElement();
                }
                {
                    this.xmlWriter.WriteStartElement("", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteAttributeString("", "", "");
                    this.xmlWriter.WriteEndElement();
                }
                this.xmlWriter.WriteEndElement();
            }
            this.xmlWriter.WriteEndElement();
        }
        this.xmlWriter.WriteEndElement();
    }
}
