/*
 * Exports one paragraph item at a time by dispatching on its DocumentObjectType to a type-specific
 * writer, and also holds the writers for ruby spans and for text and picture watermarks.
 * WriteParagraph3 is the entry point: it may first emit a watermark, skips floating-object
 * content, brackets the item in a revision wrapper when TryWriteRevision reports one, and then
 * routes the item. The methods share exporter state: writer, namespaceMap, the watermarkPending,
 * hasBookmark and hasComment flags, and the header/footer context in currentHeaderType and
 * isHeaderFooter. Suffix is also overwritten whenever a picture watermark is written.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentExporter : IDisposable
{
    internal void WriteParagraph3(ParagraphBase item)
    {
        // The watermark is emitted at most once while watermarkPending stays true, and only for an
        // item in the paragraph currently being exported that passes IsFooterParagraph.
        if (item is WatermarkBase && IsFooterParagraph(item) && !watermarkPending && currentParagraph == item.OwnerParagraph)
        {
            WriteWatermark(item as WatermarkBase);
            watermarkPending = true;
        }
        // Floating-object content returns before TryWriteRevision, so it gets no revision wrapper
        // and no closing call.
        if (IsFloatingObjectContent(item))
        {
            return;
        }
        // The result is kept so that the extra writer.ᜁ() after the switch runs only when a
        // revision was actually opened.
        bool revisionWritten = TryWriteRevision(item);
        switch (item.DocumentObjectType)
        {
            case DocumentObjectType.StructureDocumentTagInline:
                WriteStructureDocumentTag(item as StructureDocumentTagInline);
                break;
            case DocumentObjectType.Picture:
                WritePicture3(item as DocPicture);
                break;
            case DocumentObjectType.Field:
                // The field goes onto the PendingFields stack before ProcessField runs, so it is
                // already on the stack while it is processed and when its later field marks
                // arrive.
                PendingFields().Push(item as Field);
                ProcessField(item as Field);
                break;
            case DocumentObjectType.FieldMark:
                ProcessFieldMark(item as FieldMark);
                break;
            case DocumentObjectType.MergeField:
                WriteMergeField2(item as MergeField);
                break;
            case DocumentObjectType.SeqField:
                WriteSequenceField(item as SequenceField);
                break;
            case DocumentObjectType.TextFormField:
                WriteTextFormField(item as TextFormField);
                break;
            case DocumentObjectType.DropDownFormField:
                WriteDropDownFormField(item as DropDownFormField);
                break;
            case DocumentObjectType.CheckBox:
                WriteCheckBoxFormField(item as CheckBoxFormField);
                break;
            case DocumentObjectType.BookmarkStart:
                // Bookmark starts and ends are both suppressed while hasBookmark is set, so they
                // are dropped as a pair rather than one without the other.
                if (!hasBookmark)
                {
                    WriteBookmark(item as BookmarkStart);
                }
                break;
            case DocumentObjectType.BookmarkEnd:
                if (!hasBookmark)
                {
                    ProcessBookmarkEnd(item as BookmarkEnd);
                }
                break;
            case DocumentObjectType.PermissionStart:
                // Permission ranges are gated on hasComment, not on a permission flag, and both
                // their start and their end are skipped together.
                if (!hasComment)
                {
                    WritePermissionStart(item as PermissionStart);
                }
                break;
            case DocumentObjectType.PermissionEnd:
                if (!hasComment)
                {
                    WritePermissionEnd(item as PermissionEnd);
                }
                break;
            case DocumentObjectType.Shape:
                // The header/footer context is set only for the duration of WriteShape.
                // isHeaderFooter is reset to false afterwards even if it was already true before
                // this item.
                if (item.OwnerParagraph != null && FindAncestorContainer(item.OwnerParagraph) is HeaderFooter)
                {
                    currentHeaderType = (FindAncestorContainer(item.OwnerParagraph) as HeaderFooter).Type;
                    isHeaderFooter = true;
                }
                WriteShape(item as ShapeObject);
                isHeaderFooter = false;
                break;
            case DocumentObjectType.ShapeGroup:
                WriteShapeGroup(item as ShapeGroup);
                break;
            case DocumentObjectType.Comment:
                WriteComment(item as Comment);
                break;
            case DocumentObjectType.Footnote:
                WriteNote(item as Footnote);
                break;
            case DocumentObjectType.TextBox:
                WriteTextBox2(item as TextBox);
                break;
            case DocumentObjectType.Break:
                {
                    Break docBreak = item as Break;
                    // Only page breaks inside a header/footer or text box are dropped; every other
                    // break type, and page breaks in body text, are written.
                    if (docBreak.BreakType != BreakType.PageBreak || !IsInHeaderFooterOrTextBox(item))
                    {
                        WriteBreakElement(docBreak);
                    }
                    break;
                }
            case DocumentObjectType.Symbol:
                WriteSymbol(item as Symbol);
                break;
            case DocumentObjectType.TOC:
                WriteTableOfContents(item as TableOfContent);
                break;
            case DocumentObjectType.XmlParaItem:
                WritePictureElement(item as ShapeParagraph);
                break;
            case DocumentObjectType.CommentMark:
                WriteCommentMark(item as CommentMark);
                break;
            case DocumentObjectType.OleObject:
                WriteEmbeddedField(item as DocOleObject);
                break;
            case DocumentObjectType.Ruby:
                // Ruby items use the ContentSpan overload of WriteShape, not the ShapeObject
                // writer.
                WriteShape(item as ContentSpan);
                break;
            default:
                WriteParagraph(item);
                break;
        }
        if (revisionWritten)
        {
            writer.ᜁ();
        }
    }

    /// <summary>
    /// Writes a ruby span in a fixed order: dimensions, then the span's paragraph content, then the
    /// span itself as a text range. A null span returns before anything is written, so no partial
    /// output results.
    /// </summary>
    private void WriteShape(ContentSpan span)
    {
        int key = 4;
        if (span == null)
        {
            return;
        }
        writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        WriteShapeDimensions(span);
        WriteShapeParagraph(span);
        // The direct cast requires the span to be a TextRange at run time; otherwise it throws
        // InvalidCastException.
        WriteTextRange((TextRange)span);
        writer.ᜁ();
        writer.ᜁ();
    }

    /// <summary>
    /// Writes one alignment value and three numeric properties of the span. Each number is doubled
    /// and formatted with the default float ToString, so a value of 10.5 is written as "21".
    /// </summary>
    private void WriteShapeDimensions(ContentSpan span)
    {
        int key = 10;
        if (span == null)
        {
            return;
        }
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], GetRubyAlignValue(span.ᜅ()));
        writer.ᜁ();
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], (span.ᜆ() * 2f).ToString());
        writer.ᜁ();
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], (span.ᜂ() * 2f).ToString());
        writer.ᜁ();
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], (span.ᜄ() * 2f).ToString());
        writer.ᜁ();
        writer.ᜁ();
    }

    /// <summary>
    /// Maps each RubyAlign member to a string. Center and any unlisted value share the final
    /// branch.
    /// </summary>
    private string GetRubyAlignValue(RubyAlign align)
    {
        int key = 11;
        switch (align)
        {
            case RubyAlign.DistributeLetter:
                return BookmarkStart.b("", key);
            case RubyAlign.DistributeSpace:
                return BookmarkStart.b("", key);
            case RubyAlign.Left:
                return BookmarkStart.b("", key);
            case RubyAlign.Right:
                return BookmarkStart.b("", key);
            case RubyAlign.RightVertical:
                return BookmarkStart.b("", key);
            case RubyAlign.Center:
            default:
                return BookmarkStart.b("", key);
        }
    }

    /// <summary>
    /// Exports the paragraph obtained from span.ᜁ(). The result is cast to ParagraphBase, so it
    /// must be one.
    /// </summary>
    private void WriteShapeParagraph(ContentSpan span)
    {
        int key = 15;
        if (span == null)
        {
            return;
        }
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        WriteParagraph((ParagraphBase)span.ᜁ());
        writer.ᜁ();
    }

    /// <summary>
    /// Returns without writing anything for a null range. Otherwise the range's own content goes
    /// through the general WriteParagraph path.
    /// </summary>
    private void WriteTextRange(TextRange range)
    {
        int key = 1;
        if (range == null)
        {
            return;
        }
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        WriteParagraph(range);
        writer.ᜁ();
    }

    /// <summary>
    /// Despite its name, it returns true only when the item has no previous sibling and the
    /// HeaderFooter returned by ali() is not registered as any of its section's three footers. It
    /// returns false when the item has no owning paragraph or no HeaderFooter is found.
    /// </summary>
    private bool IsFooterParagraph(ParagraphBase item)
    {
        if (item.OwnerParagraph == null)
        {
            return false;
        }
        HeaderFooter headerFooter = item.ali();
        if (headerFooter == null)
        {
            return false;
        }
        // The owner is assumed to be a Section; the "as" cast yields null for any other owner
        // type.
        Section section = headerFooter.Owner as Section;
        if (section.HeadersFooters[HeaderFooterType.FooterEven] == headerFooter
            || section.HeadersFooters[HeaderFooterType.FooterFirstPage] == headerFooter
            || section.HeadersFooters[HeaderFooterType.FooterOdd] == headerFooter)
        {
            return false;
        }
        return item.PreviousSibling == null;
    }

    /// <summary>
    /// Any watermark whose Type is not TextWatermark is treated as a picture watermark.
    /// </summary>
    private void WriteWatermark(WatermarkBase watermark)
    {
        if (watermark.Type == WatermarkType.TextWatermark)
        {
            WriteTextWatermark(watermark as TextWatermark);
            return;
        }
        WritePictureWatermark(watermark as PictureWatermark);
    }

    private void WriteTextWatermark(TextWatermark watermark)
    {
        int key = 7;
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // A fresh Guid is appended to a fixed prefix, so each exported watermark gets a different
        // identifier even when the same watermark is written twice.
        writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key) + Guid.NewGuid().ToString());
        writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        string style = ConvertTextWatermark(watermark);
        writer.ᜂ(BookmarkStart.b("", key), style);
        StringBuilder builder = new StringBuilder();
        writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key) + ColorToRgbString(watermark.Color));
        writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key));
        if (watermark.Semitransparent)
        {
            writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.ᜁ();
        }
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // The builder is new here, so this Remove clears an empty buffer.
        builder.Remove(0, builder.Length);
        builder.Append(BookmarkStart.b("", key) + Quote);
        // Occurrences of NullText are stripped from the font name, and from the watermark text
        // below, before they are written.
        builder.Append(watermark.FontName.Replace(NullText, string.Empty));
        builder.Append(Quote);
        // Sizes of exactly 36 and 144 get one fixed fragment instead of a number. Any other size,
        // for example 72, is appended as its float text "72" between two fragments.
        if (watermark.FontSize == 36f || watermark.FontSize == 144f)
        {
            builder.Append(BookmarkStart.b("", key));
        }
        else
        {
            builder.Append(BookmarkStart.b("", key));
            builder.Append(watermark.FontSize);
            builder.Append(BookmarkStart.b("", key));
        }
        writer.ᜂ(BookmarkStart.b("", key), builder.ToString());
        writer.ᜂ(BookmarkStart.b("", key), watermark.Text.Replace(NullText, string.Empty));
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜁ();
    }

    /// <summary>
    /// Follows the same layout as the text watermark, with a new Guid identifier and a style from
    /// ConvertPictureWatermark. In place of font and text it writes an id from NextIdName.
    /// </summary>
    private void WritePictureWatermark(PictureWatermark watermark)
    {
        int key = 11;
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key) + Guid.NewGuid().ToString());
        writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        string style = ConvertPictureWatermark(watermark);
        writer.ᜂ(BookmarkStart.b("", key), style);
        writer.ᜃ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // The new id is stored in the Suffix field, replacing any earlier value, and is then
        // written out.
        Suffix = NextIdName();
        writer.ᜁ(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], Suffix);
        // Washout adds two extra attributes; a watermark without washout omits them.
        if (watermark.IsWashout)
        {
            writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.ᜂ(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜁ();
    }
}
