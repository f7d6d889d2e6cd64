/*
 * Writes the table-style conditional formatting of a document to XML through the shared xmlWriter.
 * WriteConditionalFormat opens one element for a conditional code and tags it with the string from
 * GetConditionalFormatName. It then hands each part of the ConditionalStyle to its own writer, but
 * only when that part is not default. WriteTableProperties and WriteRowProperties each wrap their
 * output in a single element and add child elements only for values that are set. Each start
 * element is closed before its method returns, so the writers nest cleanly inside one another.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxWriter : IDisposable
{
    private void WriteConditionalFormat(ConditionalFormattingCode code, ConditionalStyle style)
    {
        int key = 17;
        // The attribute is written right after the start element and before any child, because
        // XmlWriter accepts attributes only before an element's content.
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), this.GetConditionalFormatName(code));
        // Of the parts written here, only the paragraph part is wrapped at this level, with
        // WriteParagraphFormat's output placed inside that wrapper.
        if (!style.GetParagraphFormat().IsDefault)
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            this.WriteParagraphFormat(style.GetParagraphFormat(), (Paragraph)null);
            this.xmlWriter.WriteEndElement();
        }
        if (!style.CharacterFormat.IsDefault)
        {
            this.WriteRunProperties(style.CharacterFormat);
        }
        if (!style.GetTableFormat().IsDefault)
        {
            this.WriteTableProperties(style.GetTableFormat());
        }
        if (!style.GetRowFormat().IsDefault)
        {
            this.WriteRowProperties(style.GetRowFormat());
        }
        if (!style.GetCellFormat().IsDefault)
        {
            this.WriteRowProperties(style.GetCellFormat());
        }
        // When every part is default, the element is closed holding only its attribute.
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Each of the twelve listed codes maps to its own string. Any other value returns an empty
    /// string, which WriteConditionalFormat still writes as the attribute value.
    /// </summary>
    private string GetConditionalFormatName(ConditionalFormattingCode code)
    {
        int c = 4;
        switch (code)
        {
            case ConditionalFormattingCode.FirstRow:
                return BookmarkStart.b("", c);
            case ConditionalFormattingCode.LastRow:
                return BookmarkStart.b("", c);
            case ConditionalFormattingCode.OddRowBanding:
                return BookmarkStart.b("", c);
            case ConditionalFormattingCode.EvenRowBanding:
                return BookmarkStart.b("", c);
            case ConditionalFormattingCode.FirstColumn:
                return BookmarkStart.b("", c);
            case ConditionalFormattingCode.LastColumn:
                return BookmarkStart.b("", c);
            case ConditionalFormattingCode.OddColumnBanding:
                return BookmarkStart.b("", c);
            case ConditionalFormattingCode.EvenColumnBanding:
                return BookmarkStart.b("", c);
            case ConditionalFormattingCode.FirstRowLastCell:
                return BookmarkStart.b("", c);
            case ConditionalFormattingCode.FirstRowFirstCell:
                return BookmarkStart.b("", c);
            case ConditionalFormattingCode.LastRowLastCell:
                return BookmarkStart.b("", c);
            case ConditionalFormattingCode.LastRowFirstCell:
                return BookmarkStart.b("", c);
            default:
                return "";
        }
    }

    /// <summary>
    /// Writes a wrapper element, then its optional children in a fixed order: borders, cell
    /// borders, indent, paddings and shading.
    /// </summary>
    private void WriteTableProperties(TableStyleFormat format)
    {
        int num = 4;
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
        // Borders are written only when they are both non-default and recorded under key 1, so an
        // explicitly stored default is skipped.
        if (!format.GetBorders().IsDefault && format.HasValue(1))
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
            this.WriteBorders(format.GetBorders(), 8);
            this.xmlWriter.WriteEndElement();
        }
        this.WriteCellBorders(format);
        if (!format.IsDefaultIndent())
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
            this.xmlWriter.WriteEndElement();
        }
        // Paddings follow the same double check as borders, here against key 3.
        if (!format.GetPaddings().IsDefault && format.HasValue(3))
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
            this.WritePaddingValues(format.GetPaddings());
            this.xmlWriter.WriteEndElement();
        }
        // Shading is passed on with no default check at this level and always comes last inside
        // the wrapper.
        this.WriteShading(format.GetShading());
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the row wrapper with these children in order: hidden, header and no-break markers,
    /// then cell spacing and alignment. The first three are empty marker elements.
    /// </summary>
    private void WriteRowProperties(TableStyleRowFormat format)
    {
        int num = 17;
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
        if (format.IsHidden())
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
            this.xmlWriter.WriteEndElement();
        }
        if (format.IsHeader())
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
            this.xmlWriter.WriteEndElement();
        }
        // This marker is written when breaking across pages is disallowed, not when it is allowed.
        if (!format.CanBreakAcrossPages())
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
            this.xmlWriter.WriteEndElement();
        }
        // Cell spacing is written only when key 52 holds a value, so a spacing of zero still
        // appears if it was set.
        if (format.HasValue(52))
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
            // The spacing is scaled by 20 before it is formatted; for example, a spacing of 1.5 is
            // written as 30.
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), this.FormatWholeNumber(format.GetCellSpacing() * 20f));
            // A second attribute with a fixed value is written alongside the scaled spacing.
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
            this.xmlWriter.WriteEndElement();
        }
        if (format.HasValue(105))
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
            RowAlignment rowAlignment = format.GetAlignment();
            // Only Center and Right get their own value, and every other alignment goes to the
            // default branch. The four-argument overload takes prefix, local name, namespace and
            // value.
            switch (rowAlignment)
            {
                case RowAlignment.Center:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
                    break;
                case RowAlignment.Right:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
                    break;
                default:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
                    break;
            }
            this.xmlWriter.WriteEndElement();
        }
        // Closes the row wrapper opened at the top of the method.
        this.xmlWriter.WriteEndElement();
    }
}
