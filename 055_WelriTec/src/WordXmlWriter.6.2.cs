/*
 * Writes paragraph-level items of a document to XML, dispatching each item by its object type to a
 * dedicated writer, and emits a header watermark along the way. WriteParagraph2 first asks
 * ShouldSkipParagraph2 whether the item opens a watermarked header; the first time that holds,
 * WriteWatermark picks the text or picture writer and isPartOpen is set, so this path does not
 * write the watermark again. Both watermark writers open four nested elements on the shared
 * xmlWriter and close all four themselves, leaving the writer's nesting as it was.
 * GetTextWatermarkStyle builds the size and layout string that the text writer puts on its shape
 * element.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec;

internal partial class WordXmlWriter : IDisposable
{
    #region Paragraph collections

    /// <summary>
    /// Writes one paragraph item, handling at most one watermark first, then an optional revision
    /// wrapper, then the type-specific content.
    /// </summary>
    private void WriteParagraph2(ParagraphBase item)
    {
        // The watermark check runs before the skip check, so the watermark is still written when
        // the item that triggers it is itself skipped.
        if (this.ShouldSkipParagraph2(item) && !this.isPartOpen)
        {
            WriteWatermark(item.Document.Watermark);
            // Setting the flag blocks this branch for every later item, so only the first
            // qualifying item emits the watermark.
            this.isPartOpen = true;
        }
        if (this.ShouldSkipParagraph(item)) return;

        // When TryWriteRevision reports true it has left one element open, which the final line of
        // this method closes after the content.
        bool needPostWrite = this.TryWriteRevision(item);
        switch (item.DocumentObjectType)
        {
            case DocumentObjectType.BookmarkEnd:
                WriteBookmarkEnd(item as BookmarkEnd);
                break;
            case DocumentObjectType.Field:
                // The field is pushed onto the pending stack before its element is written, so the
                // field writers can find it on the stack.
                this.PendingFields().Push(item as Field);
                WriteFieldElement(item as Field);
                break;
            case DocumentObjectType.Picture:
                WritePicture3(item as DocPicture);
                break;
            case DocumentObjectType.FieldMark:
                WriteFieldMark(item as FieldMark);
                break;
            case DocumentObjectType.MergeField:
                WriteMergeField2(item as MergeField);
                break;
            case DocumentObjectType.SeqField:
                WriteSequenceField(item as SequenceField);
                break;
            case DocumentObjectType.BookmarkStart:
                WriteBookmarkStart(item as BookmarkStart);
                break;
            case DocumentObjectType.OleObject:
                WriteOleObject(item as DocOleObject);
                break;
            case DocumentObjectType.Shape:
                // While a shape's text boxes are written, inHeaderFooter and headerFooterType
                // describe the header or footer that holds the shape; the flag is cleared straight
                // afterwards so it does not carry over to later items.
                if (GetContainingSection(item.OwnerParagraph) is HeaderFooter)
                {
                    this.headerFooterType = (GetContainingSection(item.OwnerParagraph) as HeaderFooter).Type;
                    this.inHeaderFooter = true;
                }
                TextBoxItemCollection textBoxes = (item as ShapeParagraph).TextBoxes();
                WriteTextBoxes(textBoxes);
                this.inHeaderFooter = false;
                break;
            case DocumentObjectType.ShapeGroup:
                WriteGroupedShape(item as GroupedShapeObject);
                break;
            case DocumentObjectType.Break:
                {
                    Break brk = item as Break;
                    // A page break is dropped only when it sits in a footnote or text box; all
                    // other breaks, and page breaks elsewhere, are written.
                    if (brk.BreakType != BreakType.PageBreak || !IsInFootnoteOrTextBox(item))
                    {
                        this.WriteBreak(brk);
                    }
                }
                break;
            case DocumentObjectType.Comment:
                WriteComment(item as Comment);
                break;
            case DocumentObjectType.CommentMark:
                WriteCommentMark(item as CommentMark);
                break;
            case DocumentObjectType.Footnote:
                WriteFootnote(item as Footnote);
                break;
            case DocumentObjectType.Symbol:
                WriteSymbol(item as Symbol);
                break;
            case DocumentObjectType.TextBox:
                WriteTextBox(item as TextBox);
                break;
            case DocumentObjectType.TextFormField:
                this.WriteTextFormField(item as TextFormField);
                break;
            case DocumentObjectType.DropDownFormField:
                this.WriteDropDownFormField(item as DropDownFormField);
                break;
            case DocumentObjectType.CheckBox:
                this.WriteCheckBoxFormField(item as CheckBoxFormField);
                break;
            case DocumentObjectType.TOC:
                WriteTableOfContents(item as TableOfContent);
                break;
            case DocumentObjectType.StructureDocumentTagInline:
                this.WriteInlineStructureTag(item as StructureDocumentTagInline);
                break;
            case DocumentObjectType.XmlParaItem:
                this.WriteContent(item as ExportContext);
                break;
            // These types, and any type not listed above, fall through to the generic paragraph
            // writer.
            case DocumentObjectType.TextRange:
            case DocumentObjectType.Table:
            case DocumentObjectType.TableRow:
            case DocumentObjectType.TableCell:
            case DocumentObjectType.SDTCellContent:
            case DocumentObjectType.Undefined:
            case DocumentObjectType.CommentEnd:
            case DocumentObjectType.SDTBlockContent:
            case DocumentObjectType.SDTInlineContent:
            case DocumentObjectType.SDTRowContent:
            case DocumentObjectType.EmbededField:
            case DocumentObjectType.ControlField:
            case DocumentObjectType.StructureDocumentTagRow:
            case DocumentObjectType.StructureDocumentTagCell:
            case DocumentObjectType.ShapeLine:
            case DocumentObjectType.ShapePath:
            case DocumentObjectType.ShapeRect:
            default:
                this.WriteParagraph(item);
                break;
        }
        // Closes the revision element that TryWriteRevision opened, after all content for the item
        // has been written.
        if (needPostWrite) this.xmlWriter.WriteEndElement();
    }

    private void WriteWatermark(WatermarkBase wm)
    {
        // Any type other than a text watermark takes the picture branch; the NoWatermark case does
        // not reach here from WriteParagraph2, because ShouldSkipParagraph2 returns false for it.
        switch (wm.Type)
        {
            case WatermarkType.TextWatermark:
                this.WriteTextWatermark(wm as TextWatermark);
                break;
            default:
                this.WritePictureWatermark(wm as PictureWatermark);
                break;
        }
    }

    #endregion

    /// <summary>
    /// Checks whether the paragraph item is the first one of a header that carries the watermark.
    /// </summary>
    private bool ShouldSkipParagraph2(ParagraphBase paragraph)
    {
        // The do/while(false) lets each failed test break out to the single "return false" at the
        // end.
        do
        {
            if (paragraph.Document.Watermark.Type == WatermarkType.NoWatermark) break;
            if (paragraph.OwnerParagraph == null) break;

            // A paragraph inside a table cell is traced to the text body that owns the table, so
            // the check sees through one level of table to its header.
            TableCell cell = paragraph.OwnerParagraph.OwnerTextBody as TableCell;
            HeaderFooter header = null;
            if (cell == null)
            {
                header = paragraph.OwnerParagraph.OwnerTextBody as HeaderFooter;
            }
            else
            {
                header = cell.OwnerRow.OwnerTable.OwnerTextBody as HeaderFooter;
            }
            if (header == null) break;

            Section section = header.Owner as Section;
            // Footers never carry the watermark, so a body matching any of the section's three
            // footer slots ends the search.
            if (section.HeadersFooters[HeaderFooterType.FooterEven] == header ||
                section.HeadersFooters[HeaderFooterType.FooterFirstPage] == header ||
                section.HeadersFooters[HeaderFooterType.FooterOdd] == header)
                break;

            if (header.WriteWatermark == false) break;

            // Only the item with no previous sibling counts, so inside a qualifying header the
            // check holds for the first item and fails for the rest.
            return paragraph.PreviousSibling == null;
        } while (false);

        return false;
    }

    /// <summary>
    /// Watermark process function.
    /// </summary>
    /// <param name="watermark"></param>
    private void WriteTextWatermark(TextWatermark watermark)
    {
        // Builds the text watermark as three nested outer elements, an optional fill element, and
        // an inner text element, all closed before returning.
        StringBuilder Style;
        string type;
        xmlWriter.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        // A new Guid is appended each time, so every watermark element gets its own identifier.
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1) + Guid.NewGuid().ToString());

        xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1));

        // Size and layout come from GetTextWatermarkStyle and are written as one attribute on the
        // shape element.
        type = GetTextWatermarkStyle(watermark);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), type);

        Style = new StringBuilder();
        // The colour is written as an RGB string from ToRgbString, after a fixed prefix.
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1) + ToRgbString(watermark.Color));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        #region text
        // The extra child element with its one attribute is written only for semitransparent
        // watermarks and closed at once, so it does not change the nesting.
        if (watermark.Semitransparent)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        // Style is emptied before use, so the font string holds only what is appended below.
        Style.Remove(0, Style.Length);
        Style.Append(BookmarkStart.b("", 1) + Quote);
        // Any stripToken text is removed from the font name before it goes into the style.
        Style.Append(watermark.FontName.Replace(this.stripToken, string.Empty));
        Style.Append(Quote);
        // Sizes of exactly 36 or 144 append one fixed fragment and omit the number; any other size
        // is written between two fragments, for example 72 gives fragment, "72", fragment.
        if (watermark.FontSize == 36f || watermark.FontSize == 144f)
            Style.Append(BookmarkStart.b("", 1));
        else
        {
            Style.Append(BookmarkStart.b("", 1));
            Style.Append(watermark.FontSize);
            Style.Append(BookmarkStart.b("", 1));
        }

        xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), Style.ToString());
        // The watermark text also has stripToken removed before it is written as an attribute.
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), watermark.Text.Replace(this.stripToken, string.Empty));

        #endregion

        // These four calls close the text element and the three outer elements, in reverse order
        // of opening.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Picture process function.
    /// </summary>
    /// <param name="watermark"></param>
    private void WritePictureWatermark(PictureWatermark watermark)
    {
        // Writes a picture watermark as three nested elements plus an image element, closing all
        // four before returning.
        string style;
        xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0) + Guid.NewGuid().ToString());

        xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        style = GetWatermarkScale(watermark);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), style);
        xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        // imageData is a shared field: when empty it is filled once from NextRevisionTag, and
        // every later picture watermark on this writer reuses the same value.
        if (imageData == string.Empty)
        {
            imageData = NextRevisionTag();
        }
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), imageData);
        // Washed-out pictures get two extra attributes on the image element; other pictures get
        // none.
        if (watermark.IsWashout)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }


    /// <summary>
    /// The properties of text watermark.
    /// </summary>
    /// <param name="watermark"></param>
    private string GetTextWatermarkStyle(TextWatermark watermark)
    {
        // Builds the style string from fixed fragments joined with the width, the height and an
        // optional layout fragment.
        StringBuilder Style = new StringBuilder();
        Style.Append(BookmarkStart.b("", 3));
        // A pixel value of -1 makes the width come from ShapeSize scaled by 0.6934, so a width of
        // 100 gives 69.34; any other value is divided by 20, so 2000 gives 100.
        if (watermark.ShapeWidthInPixels == -1)
        {
            // XmlConvert.ToString formats the number culture-invariantly, so the decimal separator
            // is always a dot.
            Style.Append(XmlConvert.ToString(watermark.ShapeSize.Width * 0.6934f));
        }
        else
        {
            Style.Append(XmlConvert.ToString(watermark.ShapeWidthInPixels / 20f));
        }
        Style.Append(BookmarkStart.b("", 3));
        // Height follows the same rule with a factor of 0.67, so a height of 100 gives 67, while
        // 1000 pixels gives 50.
        if (watermark.ShapeHeightInPixels == -1)
        {
            Style.Append(XmlConvert.ToString(watermark.ShapeSize.Height * 0.67f));
        }
        else
        {
            Style.Append(XmlConvert.ToString(watermark.ShapeHeightInPixels / 20f));
        }
        Style.Append(BookmarkStart.b("", 3));
        // Only the diagonal layout adds this fragment; every other layout writes the string
        // without it.
        if (watermark.Layout == WatermarkLayout.Diagonal)
        {
            Style.Append(BookmarkStart.b("", 3));
        }
        Style.Append(BookmarkStart.b("", 3));
        return Style.ToString();
    }
}
