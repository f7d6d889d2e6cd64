/*
 * Writes paragraph items to XML by switching on each item's DocumentObjectType and handing it to a
 * matching writer, with ExportParagraph taking every type not listed. Before the first item that
 * CanWriteParagraph accepts, the document's watermark is written once, and the isBodyWritten flag
 * stops it being repeated. CanWriteParagraph accepts only the first item of a paragraph in a
 * header (not a footer) that has WriteWatermark set, when the document has a watermark.
 * WriteWatermark picks the text or picture writer; each opens four nested elements, adds a fresh
 * Guid-based attribute value, and closes all four before returning.
 */
using System;
using System.Collections.Generic;
using System.Text;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;

using Spire.CompoundFile.Doc;

internal partial class DocumentXmlWriter : IDisposable
{
    private void WriteParagraph(ParagraphBase pb) {
        // The watermark check runs before ShouldSkipParagraph, so an item that is then skipped can
        // still trigger the watermark.
        if (CanWriteParagraph(pb) && !isBodyWritten)
        {
            WriteWatermark(pb.Document.Watermark);
            isBodyWritten = true;
        }
        if (ShouldSkipParagraph(pb))
            return;

        // When this returns true an element has been left open; it is closed only after the item's
        // own output, so the item is nested inside it.
        bool isRevision = WriteRevisionIfTracked(pb);
        Break b;
        DocumentObjectType objType = pb.DocumentObjectType;

        switch (objType)
        {
            case DocumentObjectType.Break:
                b = pb as Break;
                // Page breaks inside a footnote or text box are dropped; every other break is
                // written.
                if (b.BreakType != BreakType.PageBreak || !IsInsideFootnoteOrTextBox(pb))
                    WriteBreak(b);
                break;
            case DocumentObjectType.BookmarkEnd:
                WriteBookmarkEnd(pb as BookmarkEnd);
                break;
            case DocumentObjectType.BookmarkStart:
                WriteBookmarkStart(pb as BookmarkStart);
                break;
            case DocumentObjectType.CheckBox:
                mww(pb as CheckBoxFormField);
                break;
            case DocumentObjectType.Comment:
                WriteCommentBookmark(pb as Comment);
                break;
            case DocumentObjectType.CommentMark:
                WriteCommentMark(pb as CommentMark);
                break;
            case DocumentObjectType.DropDownFormField:
                mww(pb as DropDownFormField);
                break;
            case DocumentObjectType.FieldMark:
                WriteFieldMark(pb as FieldMark);
                break;
            case DocumentObjectType.Field:
                // The field is pushed onto the collection returned by mwu() before WriteField2
                // runs.
                mwu().Push(pb as Field);
                WriteField2(pb as Field);
                break;
            case DocumentObjectType.Footnote:
                WriteFootnote(pb as Footnote);
                break;
            case DocumentObjectType.MergeField:
                WriteMergeField(pb as MergeField);
                break;
            case DocumentObjectType.OleObject:
                WriteOleObject(pb as DocOleObject);
                break;
            case DocumentObjectType.Picture:
                WritePicture3(pb as DocPicture);
                break;
            case DocumentObjectType.SeqField:
                WriteSequenceField(pb as SequenceField);
                break;
            case DocumentObjectType.ShapeGroup:
                WriteGroupedShape(pb as GroupedShapeObject);
                break;
            case DocumentObjectType.Shape:
                // For a shape in a header or footer, its type is recorded and insideHeaderFooter
                // is set only while WriteTextBoxes runs; currentHeaderFooterType keeps its value
                // afterwards.
                if (FindAncestorSection(pb.OwnerParagraph) is HeaderFooter)
                {
                    currentHeaderFooterType = (FindAncestorSection(pb.OwnerParagraph) as HeaderFooter).Type;
                    insideHeaderFooter = true;
                }
                TextBoxItemCollection textBoxes = (pb as ShapeItem).GetTextBoxes();
                WriteTextBoxes(textBoxes);
                insideHeaderFooter = false;
                break;
            case DocumentObjectType.StructureDocumentTagInline:
                WriteInlineStructureDocumentTag(pb as StructureDocumentTagInline);
                break;
            case DocumentObjectType.Symbol:
                WriteSymbol(pb as Symbol);
                break;
            case DocumentObjectType.TOC:
                mww(pb as TableOfContent);
                break;
            case DocumentObjectType.TextBox:
                WriteTextBox2(pb as TextBox);
                break;
            case DocumentObjectType.TextFormField:
                WriteTextFormField(pb as TextFormField);
                break;
            case DocumentObjectType.XmlParaItem:
                WriteDocxPart(pb as XmlParagraphItem2);
                break;
            default:
                ExportParagraph(pb);
                break;
        }

        if (isRevision)
            xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Returns true only when every check passes: a watermark exists, the item has an owner
    /// paragraph, that paragraph sits in a header, the header allows watermarks, and the item has
    /// no previous sibling.
    /// </summary>
    private bool CanWriteParagraph(ParagraphBase pb)
    {
        if (pb.Document.Watermark.Type == WatermarkType.NoWatermark)
            return false;
        if (pb.OwnerParagraph == null)
            return false;

        // For a paragraph in a table cell, the header or footer is found through the cell's row
        // and table, so a table directly in a header still qualifies.
        TableCell cell = pb.OwnerParagraph.OwnerTextBody as TableCell;
        HeaderFooter headerFooter;
        Section section;
        if (cell != null)
            headerFooter = cell.OwnerRow.OwnerTable.OwnerTextBody as HeaderFooter;
        else
            headerFooter = pb.OwnerParagraph.OwnerTextBody as HeaderFooter;

        if (headerFooter == null)
            return false;

        // Footers are ruled out by comparing the body with the section's three footer slots;
        // anything else that is a HeaderFooter counts as a header.
        section = headerFooter.Owner as Section;
        if (section.HeadersFooters[HeaderFooterType.FooterEven] == headerFooter)
            return false;
        if (section.HeadersFooters[HeaderFooterType.FooterFirstPage] == headerFooter)
            return false;
        if (section.HeadersFooters[HeaderFooterType.FooterOdd] == headerFooter)
            return false;
        if (!headerFooter.WriteWatermark)
            return false;
        // A null previous sibling means the item is first in its paragraph, so the watermark is
        // emitted at the paragraph's start.
        if (pb.PreviousSibling != null)
            return false;
        return true;
    }

    /// <summary>
    /// Any type other than TextWatermark goes to the picture writer; NoWatermark never arrives here
    /// from WriteParagraph because CanWriteParagraph rejects it.
    /// </summary>
    private void WriteWatermark(WatermarkBase wm) {
        if (wm.Type == WatermarkType.TextWatermark)
        {
            WriteTextWatermark(wm as TextWatermark);
            return;
        }
        WritePictureWatermark(wm as PictureWatermark);
    }
    private void WriteTextWatermark(TextWatermark wm) {
        string style;
        StringBuilder tmpStr;

        xmlWriter.WriteStartElement(Mark.bmd, Mark.bmd);
        xmlWriter.WriteStartElement(Mark.bmd, Mark.bmd);
        xmlWriter.WriteStartElement(Mark.bmd, Mark.bmd);
        // A new Guid per call keeps each written watermark's value distinct.
        xmlWriter.WriteAttributeString(Mark.bmd, Mark.bmd + Guid.NewGuid().ToString());
        xmlWriter.WriteAttributeString(Mark.bmd, Mark.bmd);
        xmlWriter.WriteAttributeString(Mark.bmd, Mark.bmd, Mark.bmd);
        style = FormatTextWatermark(wm);
        xmlWriter.WriteAttributeString(Mark.bmd, style);
        
        tmpStr = new StringBuilder();
        xmlWriter.WriteAttributeString(Mark.bmd, Mark.bmd + ColorToHex(wm.Color));
        xmlWriter.WriteAttributeString(Mark.bmd, Mark.bmd);

        // A semitransparent watermark adds one child element, which is closed at once, before the
        // text element opens.
        if (wm.Semitransparent)
        {
            xmlWriter.WriteStartElement(Mark.bmd, Mark.bmd);
            xmlWriter.WriteAttributeString(Mark.bmd, Mark.bmd);
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteStartElement(Mark.bmd, Mark.bmd);
        tmpStr.Remove(0, tmpStr.Length);
        tmpStr.Append(Mark.bmd + SwitchQuote);
        // The font name has ignoredCharacters removed and is wrapped in SwitchQuote.
        tmpStr.Append(wm.FontName.Replace(ignoredCharacters, string.Empty));
        tmpStr.Append(SwitchQuote);

        // Sizes 36 and 144 take a fixed piece with no number; any other size, for example 48, is
        // written as a prefix, then 48, then a suffix.
        if (wm.FontSize == 36f || wm.FontSize == 144f)
        {
            tmpStr.Append(Mark.bmd);
        }
        else
        {
            tmpStr.Append(Mark.bmd);
            tmpStr.Append(wm.FontSize);
            tmpStr.Append(Mark.bmd);
        }

        xmlWriter.WriteAttributeString(Mark.bmd, tmpStr.ToString());
        // The watermark text is stripped of ignoredCharacters, like the font name.
        xmlWriter.WriteAttributeString(Mark.bmd, wm.Text.Replace(ignoredCharacters, string.Empty));
        // These four calls close the text element and then the three outer elements, innermost
        // first.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
    private void WritePictureWatermark(PictureWatermark wm) {
        string style;

        xmlWriter.WriteStartElement(Mark.bmd, Mark.bmd);
        xmlWriter.WriteStartElement(Mark.bmd, Mark.bmd);
        xmlWriter.WriteStartElement(Mark.bmd, Mark.bmd);
        xmlWriter.WriteAttributeString(Mark.bmd, Mark.bmd + Guid.NewGuid().ToString());
        xmlWriter.WriteAttributeString(Mark.bmd, Mark.bmd);
        xmlWriter.WriteAttributeString(Mark.bmd, Mark.bmd, Mark.bmd);
        style = FormatPictureWatermark(wm);
        xmlWriter.WriteAttributeString(Mark.bmd, style);
        xmlWriter.WriteStartElement(Mark.bmd, Mark.bmd);

        // The relation id is created the first time a picture watermark is written and then reused
        // for later ones from this writer.
        if (imageRelationId == string.Empty)
            imageRelationId = NextIdString();
        xmlWriter.WriteAttributeString(Mark.bmd, Mark.bmd, imageRelationId);

        // A washout picture gets two extra attributes on the image element.
        if (wm.IsWashout)
        {
            xmlWriter.WriteAttributeString(Mark.bmd, Mark.bmd);
            xmlWriter.WriteAttributeString(Mark.bmd, Mark.bmd);
        }

        // These close the image element and then the three outer elements, leaving the writer at
        // its starting depth.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
}
