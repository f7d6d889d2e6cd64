/*
 * Writes paragraph and revision markup to the class's shared xmlWriter. Each method emits one
 * element or attribute group from a ParagraphFormat, CharacterFormat or FormatBase. Every element
 * and attribute name comes from BookmarkStart.b, given a literal and the method's local key.
 * Revision elements get an id from NextId, which advances a counter shared across the writer, plus
 * an author from the document properties. WriteElementWithAuthor leaves its element open, so its
 * callers must close it, as WriteCharacterFormat2 does after writing the nested run properties.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordXmlWriter : IDisposable
{
    private void WriteMirrorIndents(ParagraphFormat format)
    {
        // The same key is passed to every BookmarkStart.b call in this method; each method here
        // uses its own constant.
        int key = 17;
        // Nothing is written unless the format holds a value under this property key, so unset
        // properties add no markup.
        if (format.HasValue(75))
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // The attribute is added only when MirrorIndents is false; when it is true the element
            // is written empty.
            if (!format.MirrorIndents)
            {
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("framePrBefore", key), BookmarkStart.b("", key), BookmarkStart.b("1", key));
            }
            this.xmlWriter.WriteEndElement();
        }
    }

    private void WriteSuppressAutoHyphens(ParagraphFormat format)
    {
        int key = 9;
        // As with mirror indents, the whole element is skipped when the format has no value for
        // this key.
        if (format.HasValue(78))
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // The attribute is written only when SuppressAutoHyphens is false, so a true value
            // gives an empty element.
            if (!format.SuppressAutoHyphens)
            {
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("suppressAutoHyphens", key), BookmarkStart.b("", key), BookmarkStart.b("1", key));
            }
            this.xmlWriter.WriteEndElement();
        }
    }

    private string NextId()
    {
        int current;
        // Post-increment: the value before the increment is returned. If idCounter3 is 5, the call
        // returns "5" and leaves 6, so successive calls on one writer give distinct ids.
        this.idCounter3 = (current = this.idCounter3) + 1;
        return current.ToString();
    }

    /// <summary>
    /// Returns true after opening a revision element for an insert or delete revision, and false
    /// without writing anything otherwise. On true the element is still open, and the caller must
    /// write its content and end it.
    /// </summary>
    private bool TryWriteRevision(WelriTec.Fields.ParagraphBase item)
    {
        int key = 19;
        if (item.IsInsertRevision)
        {
            this.WriteElementWithAuthor(BookmarkStart.b("w", key));
            return true;
        }
        // Reached only when the item is not an insert revision, so an insert takes precedence.
        if (item.IsDeleteRevision)
        {
            this.WriteElementWithAuthor(BookmarkStart.b("w", key));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Opens an element in the namespace from b("w", key) and writes id and author attributes, but
    /// does not end it. The caller owns the closing WriteEndElement.
    /// </summary>
    private void WriteElementWithAuthor(string elementName)
    {
        string s;
        int key = 11;
        this.xmlWriter.WriteStartElement(elementName, BookmarkStart.b("w", key));
        // The id comes from the shared counter, so each element opened here gets a new value.
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("id", key), this.NextId());

        // With no built-in document properties the author falls back to an empty string, so the
        // author attribute is still written.
        if (this.document.BuiltinDocumentProperties == null)
        {
            s = string.Empty;
        }
        else
        {
            s = this.document.BuiltinDocumentProperties.Author;
        }

        string text = s;
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("author", key), text);
    }

    private void WriteCharacterFormat2(CharacterFormat format)
    {
        int key = 18;
        // This opens the outer element, and the second WriteEndElement below closes it.
        this.WriteElementWithAuthor(BookmarkStart.b("w", key));
        this.xmlWriter.WriteStartElement(BookmarkStart.b("rPr", key), BookmarkStart.b("w", key));
        // The run properties element is always written, but it only gets content when either of
        // these two property keys has a value, so it may be empty.
        if (format.HasValue(73) || format.HasValue(74))
        {
            this.WriteCharacterFormat(format);
        }
        // The first end closes the run properties element and the second closes the element from
        // WriteElementWithAuthor; this order keeps the nesting valid.
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    private void WriteXmlProperties(FormatBase format)
    {
        // The XmlProps list is only read when we() returns true.
        if (format.we())
        {
            int index = 0;
            // The count is read once before the loop, so the list must not change while it is
            // written.
            int num = format.XmlProps.Count;
            while (index < num)
            {
                XmlNode xmlNode = format.XmlProps[index];
                // Only element nodes are copied to the output. Text, whitespace, comments and
                // other node types in XmlProps are skipped.
                if (xmlNode.NodeType == XmlNodeType.Element)
                {
                    xmlNode.WriteTo(this.xmlWriter);
                }
                index++;
            }
        }
    }

    private void WriteParagraphProperties(ParagraphFormat format, IParagraphStyle style)
    {
        int key = 14;
        // The alignment element is written only when the format holds a value under key 0.
        if (format.HasValue(0))
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // The bidi branch maps Left explicitly and has no default, so an alignment it does not
            // list leaves the element without a val attribute.
            if (this.IsBidiParagraph(style, format))
            {
                HorizontalAlignment horizontalAlignment = format.HorizontalAlignment;
                switch (horizontalAlignment)
                {
                case HorizontalAlignment.Left:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("left", key));
                    break;

                case HorizontalAlignment.Center:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("center", key));
                    break;

                case HorizontalAlignment.Right:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("right", key));
                    break;

                case HorizontalAlignment.Justify:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("both", key));
                    break;

                case HorizontalAlignment.Distribute:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("distribute", key));
                    break;

                case HorizontalAlignment.HightKashida:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("highKashida", key));
                    break;

                case HorizontalAlignment.LowKashida:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("lowKashida", key));
                    break;

                case HorizontalAlignment.MediumKashida:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("mediumKashida", key));
                    break;
                }
            }
            else
            {
                // Here Left has no case of its own. It falls to the default, which also catches
                // any value not listed, and writes the same val that the bidi branch writes for
                // Left.
                HorizontalAlignment horizontalAlignment = format.HorizontalAlignment;
                switch (horizontalAlignment)
                {
                case HorizontalAlignment.Center:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("center", key));
                    break;

                case HorizontalAlignment.Right:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("right", key));
                    break;

                case HorizontalAlignment.Justify:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("both", key));
                    break;

                case HorizontalAlignment.Distribute:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("distribute", key));
                    break;

                case HorizontalAlignment.HightKashida:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("highKashida", key));
                    break;

                case HorizontalAlignment.LowKashida:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("lowKashida", key));
                    break;

                case HorizontalAlignment.MediumKashida:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("mediumKashida", key));
                    break;

                default:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("w", key), BookmarkStart.b("val", key), BookmarkStart.b("", key), BookmarkStart.b("left", key));
                    break;
                }
            }
            this.xmlWriter.WriteEndElement();
        }
    }
}
