internal partial class DocumentXmlWriter : System.IDisposable {
    /// <summary>
    /// Writes the mirrorIndents element only when the paragraph format holds an explicit value for
    /// it, so inherited or unset values leave no element at all.
    /// </summary>
    private void WriteParagraphMirrorIndents(WelriTec.Formatting.ParagraphFormat format) {
        if (!format.HasValue(75)) {
            return;
        }

        xmlWriter.WriteStartElement("mirrorIndents", "");
        // A bare element means on, so the val attribute is added only to switch the setting off
        // with "0".
        if (!format.MirrorIndents) {
            xmlWriter.WriteAttributeString("val", "", "0");
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Uses the same on/off pattern as mirrorIndents: nothing is written unless the value is set,
    /// and val="0" is written only when it is false.
    /// </summary>
    private void WriteSuppressAutoHyphens(WelriTec.Formatting.ParagraphFormat format) {
        if (!format.HasValue(78)) {
            return;
        }

        xmlWriter.WriteStartElement("suppressAutoHyphens", "");
        if (!format.SuppressAutoHyphens) {
            xmlWriter.WriteAttributeString("val", "", "0");
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Post-increment id source: if the counter is 5, this returns "5" and leaves 6, so each call
    /// on this writer yields a new, increasing id.
    /// </summary>
    private string NextId2() {
        int num = idCounter3;
        idCounter3 = num + 1;
        return num.ToString();
    }

    /// <summary>
    /// Returns true after opening an ins or del element that is left open, so a caller that gets
    /// true must write the matching end element. Insert is checked before delete, so an item
    /// flagged as both is written as an insertion.
    /// </summary>
    private bool WriteRevisionIfTracked(WelriTec.Fields.ParagraphBase item) {
        if (item.IsInsertRevision) {
            WriteDocumentAuthor("ins");
            return true;
        }

        if (item.IsDeleteRevision) {
            WriteDocumentAuthor("del");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Opens the named element and writes its id and author attributes but does not close it; every
    /// caller owns the matching WriteEndElement.
    /// </summary>
    private void WriteDocumentAuthor(string elementName) {
        xmlWriter.WriteStartElement(elementName, "");
        // The id comes from NextId2, so each revision element written by this writer gets a
        // distinct number.
        xmlWriter.WriteAttributeString("id", "", NextId2());
        string authorValue;
        // Without built-in document properties, the author attribute falls back to an empty string
        // rather than being omitted.
        if (msg.BuiltinDocumentProperties != null) {
            authorValue = msg.BuiltinDocumentProperties.Author;
        } else {
            authorValue = string.Empty;
        }

        string author = authorValue;
        xmlWriter.WriteAttributeString("author", "", author);
    }

    /// <summary>
    /// Nests an rPr element inside the still-open rPrChange element from WriteDocumentAuthor. The
    /// rPr element is always written, even when empty.
    /// </summary>
    private void WriteCharacterFormat2(WelriTec.Formatting.CharacterFormat format) {
        WriteDocumentAuthor("rPrChange");
        xmlWriter.WriteStartElement("rPr", "");
        // Run properties are written only if either of these two property keys has a value;
        // otherwise rPr stays empty.
        if (format.HasValue(73) || format.HasValue(74)) {
            WriteRunProperties(format);
        }

        // The first end closes rPr and the second closes rPrChange; swapping or dropping one would
        // misnest the output.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Copies stored XML nodes straight into the output, and only when fq() returns true.
    /// </summary>
    private void WriteXmlProperties(WelriTec.Formatting.FormatBase format) {
        if (format.fq()) {
            int i = 0;
            // The count is read once before the loop, so the loop bound does not change while it
            // runs.
            for (int count = format.XmlProps.Count; i < count; i++) {
                System.Xml.XmlNode xmlNode = format.XmlProps[i];
                // Only element nodes are copied, so text, comment or whitespace nodes in XmlProps
                // are skipped.
                if (xmlNode.NodeType == System.Xml.XmlNodeType.Element) {
                    xmlNode.WriteTo(xmlWriter);
                }
            }
        }
    }

    /// <summary>
    /// Writes the jc element only when key 0 is set. The element is closed at the end whichever
    /// branch chooses its val.
    /// </summary>
    private void WriteParagraphFormat(WelriTec.Formatting.ParagraphFormat format, WelriTec.Interface.IParagraphStyle style) {
        if (format.HasValue(0)) {
            xmlWriter.WriteStartElement("jc", "");
            // For bidi paragraphs, each alignment maps to its own value, with Justify written as
            // "both". No default case exists here, so an unlisted alignment produces jc with no
            // val attribute.
            if (IsParagraphBidi(style, format)) {
                WelriTec.Documents.HorizontalAlignment horizontalAlignment = format.HorizontalAlignment;
                switch (horizontalAlignment) {
                case WelriTec.Documents.HorizontalAlignment.Left:
                    xmlWriter.WriteAttributeString("val", "", "left");
                    break;
                case WelriTec.Documents.HorizontalAlignment.Center:
                    xmlWriter.WriteAttributeString("val", "", "center");
                    break;
                case WelriTec.Documents.HorizontalAlignment.Right:
                    xmlWriter.WriteAttributeString("val", "", "right");
                    break;
                case WelriTec.Documents.HorizontalAlignment.Justify:
                    xmlWriter.WriteAttributeString("val", "", "both");
                    break;
                case WelriTec.Documents.HorizontalAlignment.Distribute:
                    xmlWriter.WriteAttributeString("val", "", "distribute");
                    break;
                case WelriTec.Documents.HorizontalAlignment.HightKashida:
                    xmlWriter.WriteAttributeString("val", "", "highKashida");
                    break;
                case WelriTec.Documents.HorizontalAlignment.MediumKashida:
                    xmlWriter.WriteAttributeString("val", "", "mediumKashida");
                    break;
                case WelriTec.Documents.HorizontalAlignment.LowKashida:
                    xmlWriter.WriteAttributeString("val", "", "lowKashida");
                    break;
                }
            } else {
                WelriTec.Documents.HorizontalAlignment horizontalAlignment = format.HorizontalAlignment;
                switch (horizontalAlignment) {
                case WelriTec.Documents.HorizontalAlignment.Right:
                    xmlWriter.WriteAttributeString("val", "", "bottom");
                    break;
                case WelriTec.Documents.HorizontalAlignment.Center:
                    xmlWriter.WriteAttributeString("val", "", "center");
                    break;
                case WelriTec.Documents.HorizontalAlignment.Justify:
                    xmlWriter.WriteAttributeString("val", "", "baseline");
                    break;
                case WelriTec.Documents.HorizontalAlignment.Distribute:
                    xmlWriter.WriteAttributeString("val", "", "top");
                    break;
                case WelriTec.Documents.HorizontalAlignment.HightKashida:
                    xmlWriter.WriteAttributeString("val", "", "autoCorrect");
                    break;
                case WelriTec.Documents.HorizontalAlignment.MediumKashida:
                    xmlWriter.WriteAttributeString("val", "", "automatic");
                    break;
                case WelriTec.Documents.HorizontalAlignment.LowKashida:
                    xmlWriter.WriteAttributeString("val", "", "auto");
                    break;
                // Any alignment not listed above is written as "auto".
                default:
                    xmlWriter.WriteAttributeString("val", "", "auto");
                    break;
                }
            }

            xmlWriter.WriteEndElement();
        }
    }
}
