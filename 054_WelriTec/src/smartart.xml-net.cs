/*
 * Writes document body content as XML. WriteRegion sends each region to a writer by its object
 * type, recursing into the contents of structured document tags and passing tables and paragraphs
 * on. WriteParagraph opens the paragraph element through WriteParagraph2 and walks its items,
 * skipping field code and form-field runs and writing hyperlink text and inline pictures. It then
 * closes any nested elements and the paragraph itself. State is shared with other members through
 * the inField, inHyperlink, formFieldWritten and hasPendingStart flags and through fieldStack and
 * nestingStack, so these must stay consistent between calls.
 */
using System;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter
{
    private void WriteRegion(BodyRegion region)
    {
        // Tag content is flattened: each child region is written in order, and nested tags recurse
        // again.
        if (region.DocumentObjectType == DocumentObjectType.StructureDocumentTag)
        {
            Body body = (region as StructureDocumentTag).SDTContent;
            BodyRegion item = null;
            for (int i = 0; i < body.Items.Count; ++i)
            {
                item = body.Items[i];
                this.WriteRegion(item);
            }
        }
        else if (region.DocumentObjectType == DocumentObjectType.Table)
            this.WriteTable((region as Table));
        else if (region.DocumentObjectType == DocumentObjectType.Paragraph)
            this.WriteParagraph(region as Paragraph);

        return;
    }

    private void WriteParagraph(Paragraph paragraph)
    {
        currentParagraph = paragraph;
        ParagraphBase firstItem = null;
        // A leading break outside a table cell is written before the paragraph element opens.
        // firstItem keeps it so the trailing-break check at the end does not write it a second
        // time.
        if (paragraph.Items.Count > 0 && paragraph.Items[0].DocumentObjectType == DocumentObjectType.Break && !paragraph.IsInCell)
        {
            firstItem = paragraph.Items[0];
            this.WriteBreak(firstItem);
        }
        ParagraphBase item = null;
        this.WriteParagraph2((paragraph));
        this.FlushPendingElement();
        bool flag = false;
        if (paragraph.Items.Count == 0)
        {
            // The cast compares the watermark type against the enum's zero value. Only other
            // watermark types go on to look for a picture watermark in a header or footer.
            if ((int)(paragraph.Document.Watermark.Type) == 0)
                this.WriteCharacterFormat(paragraph.BreakCharacterFormat);
            else
            {
                // For a paragraph in a table cell, the header or footer is reached through the
                // body that owns the cell's table.
                TableCell tableCell = (paragraph.OwnerTextBody as TableCell);
                HeaderFooter headerFooter;
                if (tableCell != null)
                    headerFooter = ((tableCell.OwnerRow.OwnerTable.OwnerTextBody) as HeaderFooter);
                else
                    headerFooter = ((paragraph.OwnerTextBody) as HeaderFooter);
                if (headerFooter != null)
                {
                    WatermarkBase watermark = headerFooter.Watermark;
                    if (watermark != null && headerFooter.WriteWatermark && watermark.Type == WatermarkType.PictureWatermark)
                        this.WritePicture(((watermark as PictureWatermark)).WordPicture, paragraph);
                }
                else
                {
                    this.WriteCharacterFormat(paragraph.BreakCharacterFormat);
                }
            }
        }

        bool first = false, second = false;
        foreach (ParagraphBase paragraphBase in paragraph.Items)
        {
            // While inField, items are dropped until a FieldEnd mark or a mark with the zero type
            // value arrives. That mark then falls through to the checks below.
            if (this.inField)
            {
                if (paragraphBase.DocumentObjectType == DocumentObjectType.FieldMark
                    && ((paragraphBase as FieldMark).Type == FieldMarkType.FieldEnd || (int)((paragraphBase as FieldMark).Type) == 0))
                    this.inField = false;
                else
                    continue;
            }
            // Inside a hyperlink, the zero-value mark sets second, so only text ranges after it
            // are written. A page-ref field sets first, which stops any further text. FieldEnd
            // closes the element and resets both flags.
            if (this.inHyperlink)
            {
                if (paragraphBase.DocumentObjectType == DocumentObjectType.FieldMark && (paragraphBase as FieldMark).Type == FieldMarkType.FieldEnd)
                {
                    this.writer.WriteEndElement();
                    this.inHyperlink = false;
                    first = false;
                    second = false;
                }
                else if (paragraphBase.DocumentObjectType == DocumentObjectType.FieldMark && (int)((paragraphBase as FieldMark).Type) == 0)
                {
                    second = true;
                }
                else
                {
                    if (!first && paragraphBase.DocumentObjectType == DocumentObjectType.TextRange && second)
                    {
                        // flag records that text was written, which suppresses the break character
                        // format after the loop.
                        flag = true;
                        this.WriteParagraphText((paragraphBase as TextRange));
                    }
                    else if (paragraphBase.DocumentObjectType == DocumentObjectType.Picture)
                        this.WritePictureInline(paragraphBase as DocPicture);
                    else if ((paragraphBase as Field) != null && (paragraphBase as Field).Type == FieldType.FieldPageRef)
                        first = true;
                    continue;
                }
            }
            if (this.formFieldWritten)
            {
                if (paragraphBase.DocumentObjectType == DocumentObjectType.FieldMark && (paragraphBase as FieldMark).Type == FieldMarkType.FieldEnd)
                    this.formFieldWritten = false;
                else
                    continue;
            }
            if (paragraphBase.DocumentObjectType != DocumentObjectType.FieldMark)
            {
                // Items that are not marks are written only when no field start is pending. The
                // callee may replace item and flag through their ref parameters.
                if (!this.hasPendingStart)
                    this.WriteParagraph(paragraphBase, ref flag, ref item);
                continue;
            }
            if (this.hasPendingStart && (int)((paragraphBase as FieldMark).Type) == 0)
            {
                this.hasPendingStart = false;
            }
            else if (this.fieldStack.Count > 0 && (paragraphBase as FieldMark).Type == FieldMarkType.FieldEnd)
            {
                // Popping restores the pending state of the enclosing field. For example, with
                // true pushed and then false, popping false leaves Peek returning true.
                this.fieldStack.Pop();
                this.hasPendingStart = this.fieldStack.Count > 0 ? this.fieldStack.Peek() : false;
            }
        }

        if (paragraph.Items.Count > 0 && !flag)
            this.WriteCharacterFormat(paragraph.BreakCharacterFormat);
        // Elements still open on nestingStack are closed before the paragraph element, and each
        // pop restores inBookmark.
        while (this.nestingStack.Count > 0)
        {
            this.writer.WriteEndElement();
            this.inBookmark = this.nestingStack.Pop();
        }
        this.writer.WriteEndElement();
        // A trailing break item, unless it is the leading one already written, goes after the
        // closed paragraph.
        if (item != null && item != firstItem)
            this.WriteBreak(item);
        // The returned string is written raw, without XML escaping, after every paragraph.
        this.writer.WriteRaw(WelriTec.BookmarkStart.b("",19));
    }
}
