/*
 * Writes one paragraph child item to XML. WriteParagraph first emits the document watermark, only
 * when ShouldWriteWatermark accepts the item and the isFirstPart flag is still false. It then
 * dispatches on DocumentObjectType to a per-type writer, wrapping that output in a revision
 * element when TryWriteRevision reports one. WriteWatermark chooses between the text and picture
 * writers, and the text writer takes its size style from BuildShapeStyle. The picture writer keeps
 * one image id in the imageId field, which every later picture watermark reuses.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml;

internal partial class WordXmlWriter : IDisposable
{
    private void WriteParagraph(ParagraphBase paragraphItem)
    {
        TextBoxItemCollection textBoxItemCollection;
        WelriTec.Break breakItem;
        bool revisionWritten;
        // Setting isFirstPart after writing means later calls skip the watermark for as long as
        // the flag stays true. The watermark check runs before the skip check, so an item that is
        // skipped can still trigger the watermark.
        if (this.ShouldWriteWatermark(paragraphItem) && !this.isFirstPart)
        {
            this.WriteWatermark(paragraphItem.Document.Watermark);
            this.isFirstPart = true;
        }
        if (this.ShouldSkipParagraph(paragraphItem))
        {
            return;
        }
        // When this returns true, the WriteEndElement at the end of the method closes the open
        // element. Any output from the switch therefore nests inside it.
        revisionWritten = this.TryWriteRevision(paragraphItem);
        switch (paragraphItem.DocumentObjectType)
        {
            case DocumentObjectType.StructureDocumentTagInline:
                this.WriteInlineDocumentTag(paragraphItem as StructureDocumentTagInline);
                break;
            case DocumentObjectType.Picture:
                this.WritePicture3(paragraphItem as DocPicture);
                break;
            case DocumentObjectType.Field:
                // The field is pushed onto the collection returned by dqc() before its own content
                // is written.
                this.dqc().Push(paragraphItem as Field);
                this.WriteField3(paragraphItem as Field);
                break;
            case DocumentObjectType.FieldMark:
                this.WriteFieldMark(paragraphItem as FieldMark);
                break;
            case DocumentObjectType.MergeField:
                this.WriteMergeField2(paragraphItem as MergeField);
                break;
            case DocumentObjectType.SeqField:
                this.WriteSequenceField(paragraphItem as SequenceField);
                break;
            case DocumentObjectType.TextFormField:
                this.WriteFormField(paragraphItem as TextFormField);
                break;
            case DocumentObjectType.DropDownFormField:
                this.ᜀ(paragraphItem as DropDownFormField);
                break;
            case DocumentObjectType.CheckBox:
                this.WriteCheckBoxField(paragraphItem as CheckBoxFormField);
                break;
            case DocumentObjectType.BookmarkStart:
                this.WriteBookmarkStart(paragraphItem as BookmarkStart);
                break;
            case DocumentObjectType.BookmarkEnd:
                this.WriteBookmarkEnd(paragraphItem as BookmarkEnd);
                break;
            case DocumentObjectType.Shape:
                // For shapes owned by a header or footer, headerFooterType and hasHeaderFooter are
                // set while the text boxes are written. Afterwards hasHeaderFooter is cleared, but
                // headerFooterType keeps its last value.
                if (this.FindAncestorSection(paragraphItem.OwnerParagraph) is HeaderFooter)
                {
                    this.headerFooterType = (this.FindAncestorSection(paragraphItem.OwnerParagraph) as HeaderFooter).Type;
                    this.hasHeaderFooter = true;
                }
                textBoxItemCollection = (paragraphItem as ShapeParagraph).TextBoxes();
                this.WriteItems(textBoxItemCollection);
                this.hasHeaderFooter = false;
                break;
            case DocumentObjectType.ShapeGroup:
                this.ᜁ(paragraphItem as GroupedShapeObject);
                break;
            case DocumentObjectType.Comment:
                this.WriteComment(paragraphItem as WelriTec.Fields.Comment);
                break;
            case DocumentObjectType.Footnote:
                this.WriteFootnote(paragraphItem as Footnote);
                break;
            case DocumentObjectType.TextBox:
                this.WriteTextBox3(paragraphItem as TextBox);
                break;
            case DocumentObjectType.Break:
                breakItem = paragraphItem as WelriTec.Break;
                // A page break is dropped where IsInNonBodyContent reports true. Every other break
                // type, and page breaks elsewhere, are written.
                if (breakItem.BreakType != BreakType.PageBreak || !this.IsInNonBodyContent(paragraphItem))
                {
                    this.WriteBreak(breakItem);
                }
                break;
            case DocumentObjectType.Symbol:
                this.WriteSymbol(paragraphItem as Symbol);
                break;
            case DocumentObjectType.TOC:
                this.WriteTableOfContents(paragraphItem as TableOfContent);
                break;
            case DocumentObjectType.XmlParaItem:
                this.WriteItem(paragraphItem as XmlParagraph);
                break;
            case DocumentObjectType.CommentMark:
                this.WriteCommentMark(paragraphItem as CommentMark);
                break;
            case DocumentObjectType.OleObject:
                this.WriteOleObject(paragraphItem as DocOleObject);
                break;
            // These listed types, and any type without its own case, fall through to the generic
            // ExportParagraph path.
            case DocumentObjectType.Table:
            case DocumentObjectType.Undefined:
            case DocumentObjectType.StructureDocumentTagRow:
            case DocumentObjectType.StructureDocumentTagCell:
            case DocumentObjectType.SDTRowContent:
            case DocumentObjectType.SDTBlockContent:
            case DocumentObjectType.SDTCellContent:
            case DocumentObjectType.SDTInlineContent:
            case DocumentObjectType.TableRow:
            case DocumentObjectType.TableCell:
            case DocumentObjectType.TextRange:
            case DocumentObjectType.ShapeLine:
            case DocumentObjectType.ShapePath:
            case DocumentObjectType.ShapeRect:
            case DocumentObjectType.EmbededField:
            case DocumentObjectType.ControlField:
            case DocumentObjectType.CommentEnd:
            default:
                this.ExportParagraph(paragraphItem);
                break;
        }
        if (revisionWritten)
        {
            this.xmlWriter.WriteEndElement();
        }
    }

    private bool ShouldWriteWatermark(ParagraphBase paragraphItem)
    {
        HeaderFooter headerFooter;
        TableCell cell;
        Section section;
        // Acceptance needs all of the following: a watermark is set, the item is in a paragraph,
        // that paragraph sits in a header, the header allows watermarks, and the item is the
        // paragraph's first child.
        if (paragraphItem.Document.Watermark.Type == WatermarkType.NoWatermark)
        {
            return false;
        }
        if (paragraphItem.OwnerParagraph == null)
        {
            return false;
        }
        // Only one level of table is looked through. A paragraph in a table nested inside another
        // table's cell resolves to a cell rather than a HeaderFooter, so no watermark is written
        // for it.
        cell = paragraphItem.OwnerParagraph.OwnerTextBody as TableCell;
        if (cell != null)
        {
            headerFooter = cell.OwnerRow.OwnerTable.OwnerTextBody as HeaderFooter;
        }
        else
        {
            headerFooter = paragraphItem.OwnerParagraph.OwnerTextBody as HeaderFooter;
        }
        if (headerFooter == null)
        {
            return false;
        }
        section = headerFooter.Owner as Section;
        // The three footer slots are compared by reference. Any match rejects the item, so only
        // header bodies qualify.
        if (section.HeadersFooters[WelriTec.Documents.HeaderFooterType.FooterEven] == headerFooter)
        {
            return false;
        }
        if (section.HeadersFooters[WelriTec.Documents.HeaderFooterType.FooterFirstPage] == headerFooter)
        {
            return false;
        }
        if (section.HeadersFooters[WelriTec.Documents.HeaderFooterType.FooterOdd] == headerFooter)
        {
            return false;
        }
        if (!(headerFooter.WriteWatermark))
        {
            return false;
        }
        // Only the first item in the paragraph qualifies, so a paragraph with several runs
        // triggers at most one call.
        return paragraphItem.PreviousSibling == null;
    }

    private void WriteWatermark(WatermarkBase watermark)
    {
        // Every type other than TextWatermark goes to the picture writer. NoWatermark never
        // reaches here from WriteParagraph, because ShouldWriteWatermark rejects it first.
        if (watermark.Type == WelriTec.Documents.WatermarkType.TextWatermark)
        {
            this.WriteTextWatermark(watermark as TextWatermark);
        }
        else {
            this.WritePictureWatermark(watermark as PictureWatermark);
        }
    }

    private void WriteTextWatermark(TextWatermark watermark)
    {
        StringBuilder stringBuilder;
        string shapeStyle;
        // The elements nest as pict, shapetype, formulas, an optional path, then textpath. The
        // four WriteEndElement calls at the end close textpath, formulas, shapetype and pict, in
        // that order.
        this.xmlWriter.WriteStartElement("pict", "");
        this.xmlWriter.WriteStartElement("shapetype", "");
        this.xmlWriter.WriteStartElement("formulas", "");
        // A new Guid suffix gives every written watermark a distinct id, even when the same
        // watermark is written twice.
        this.xmlWriter.WriteAttributeString("id", "_x0000_t136_" + Guid.NewGuid().ToString());
        this.xmlWriter.WriteAttributeString("adj", "13500");
        this.xmlWriter.WriteAttributeString("path", "", "m@7,0l@8,0m@5,21600l@6,21600e");
        shapeStyle = this.BuildShapeStyle(watermark);
        this.xmlWriter.WriteAttributeString("join", shapeStyle);
        stringBuilder = new StringBuilder();
        this.xmlWriter.WriteAttributeString("type", "#" + this.ColorToHexString(watermark.Color));
        this.xmlWriter.WriteAttributeString("coordsize", "21600,21600");
        if (watermark.Semitransparent)
        {
            this.xmlWriter.WriteStartElement("path", "");
            this.xmlWriter.WriteAttributeString("style", "opacity");
            this.xmlWriter.WriteEndElement();
        }
        this.xmlWriter.WriteStartElement("textpath", "");
        stringBuilder.Remove(0, stringBuilder.Length);
        // The value is built as "#", fieldMarker, the font name with removableMarker stripped,
        // then fieldMarker again. For example, with FontSize 54 it ends in "#54#". Sizes of
        // exactly 36 or 144 add nothing after the closing marker.
        stringBuilder.Append("#" + this.fieldMarker);
        stringBuilder.Append(watermark.FontName.Replace(this.removableMarker, string.Empty));
        stringBuilder.Append(this.fieldMarker);
        if (watermark.FontSize == 36f || watermark.FontSize == 144f)
        {
            stringBuilder.Append("");
        }
        else
        {
            stringBuilder.Append("#");
            stringBuilder.Append(watermark.FontSize);
            stringBuilder.Append("#");
        }
        this.xmlWriter.WriteAttributeString("fitshape", stringBuilder.ToString());
        // removableMarker is stripped from the watermark text in the same way as from the font
        // name.
        this.xmlWriter.WriteAttributeString("string", watermark.Text.Replace(this.removableMarker, string.Empty));
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    private void WritePictureWatermark(PictureWatermark watermark)
    {
        string shapeStyle;
        // The elements nest as pict, shape, shapetype, image, and the four closing calls unwind
        // them in reverse order.
        this.xmlWriter.WriteStartElement("pict", "");
        this.xmlWriter.WriteStartElement("shape", "");
        this.xmlWriter.WriteStartElement("shapetype", "");
        this.xmlWriter.WriteAttributeString("id", "_x0000_t75_" + Guid.NewGuid().ToString());
        this.xmlWriter.WriteAttributeString("type", "#_x0000_t75");
        this.xmlWriter.WriteAttributeString("options", "", "");
        shapeStyle = this.FormatWatermarkScale(watermark);
        this.xmlWriter.WriteAttributeString("style", shapeStyle);
        this.xmlWriter.WriteStartElement("image", "");
        // The id is generated only while imageId is empty. After that, every picture watermark
        // from this writer refers to the same id.
        if ((this.imageId == string.Empty))
        {
            this.imageId = this.NextFormattedId();
        }
        this.xmlWriter.WriteAttributeString("id", "", this.imageId);
        // The washout appearance is written as two extra attributes on the image element. Without
        // washout, the element carries only its id.
        if (watermark.IsWashout)
        {
            this.xmlWriter.WriteAttributeString("gain", "19661f");
            this.xmlWriter.WriteAttributeString("blackLevel", "22938f");
        }
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// The result is a CSS-like style string with values in points. Each dimension has two sources:
    /// a value of -1 for ShapeWidthInPixels or ShapeHeightInPixels selects a scaled ShapeSize, and
    /// any other value is divided by 20.
    /// </summary>
    private string BuildShapeStyle(TextWatermark watermark)
    {
        StringBuilder style;
        float shapeWidthInPixels;
        float shapeHeightInPixels;
        style = new StringBuilder();
        style.Append("position:absolute;width:");
        // Example: ShapeWidthInPixels 2880 gives 2880 / 20 = 144, written as "width:144pt". With
        // -1 and a ShapeSize.Width of 100, the width becomes 69.34pt.
        if ((watermark.ShapeWidthInPixels == -1))
        {
            // XmlConvert.ToString formats the float with the invariant culture, so the decimal
            // separator is always a dot, whatever the current culture.
            style.Append(XmlConvert.ToString(watermark.ShapeSize.Width * 0.6934f));
        }
        else
        {
            shapeWidthInPixels = (float)watermark.ShapeWidthInPixels / 20f;
            style.Append(XmlConvert.ToString(shapeWidthInPixels));
        }
        style.Append("pt;height:");
        // Example: ShapeHeightInPixels -1 with a ShapeSize.Height of 100 gives "height:67pt". A
        // value of 1440 gives 1440 / 20 = 72pt.
        if (watermark.ShapeHeightInPixels == -1)
        {
            style.Append(XmlConvert.ToString(watermark.ShapeSize.Height * 0.67f));
        }
        else
        {
            shapeHeightInPixels = (float)watermark.ShapeHeightInPixels / 20f;
            style.Append(XmlConvert.ToString(shapeHeightInPixels));
        }
        style.Append("pt;");
        if (watermark.Layout == WatermarkLayout.Diagonal)
        {
            style.Append("");
        }
        // Fixed margin and z-index entries close the string, whatever size or layout was chosen. A
        // typical result is "position:absolute;width:144pt;height:72pt;" followed by these
        // entries.
        style.Append("margin-left:0pt;margin-top:0pt;z-index:-251654144;");
        return style.ToString();
    }
}
