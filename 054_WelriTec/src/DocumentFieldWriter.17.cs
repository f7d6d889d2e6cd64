/*
 * Writes one paragraph child item per call to an XML writer, choosing the output routine by the
 * item's DocumentObjectType, and also emits ruby text and header watermarks. ExportObject is the
 * entry point: it may first write the section watermark, skips items for which IsFieldContentOpen
 * holds, and lets TryWriteRevision open output that the same call closes at the end. The shared
 * state is the writer, namespaceMap and several flags (HasContent, isHeaderFooter, inSdtCell,
 * inPermissionRange). Every routine here balances its own StartElement calls with EndElement
 * calls, so the writer's nesting is the same after each call as before.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// Dispatches one item to its writer routine; the order of the steps below matters because the
    /// watermark, the early return and the revision wrapper all run around the switch.
    /// </summary>
    internal void ExportObject(ParagraphBase item)
    {
        // The watermark is written only when the item is a WatermarkBase that passes
        // IsFooterParagraph, nothing has been written yet (HasContent is false), and its owner
        // paragraph is the one stored in WatermarkParagraph.
        if (item is WatermarkBase && this.IsFooterParagraph(item) && !this.HasContent && this.WatermarkParagraph == item.OwnerParagraph)
        {
            this.WriteWatermark(item as WatermarkBase);
            // Setting HasContent stops any later item from writing the watermark again, so it
            // appears at most once until something clears the flag.
            this.HasContent = true;
        }
        // Items for which IsFieldContentOpen is true produce no output at all: not the revision
        // wrapper and not the switch.
        if (this.IsFieldContentOpen(item))
        {
            return;
        }
        // A true result is paired with the EndElement after the switch, which closes one more
        // element once the item's own output is written; changing either side alone unbalances the
        // writer.
        bool isEnd = this.TryWriteRevision(item);
        DocumentObjectType type = item.DocumentObjectType;
        switch (type)
        {
            case DocumentObjectType.StructureDocumentTagInline:
                {
                    this.WriteInlineStructureTag(item as StructureDocumentTagInline);
                    break;
                }
            case DocumentObjectType.Field:
                {
                    // The field is pushed before WriteField runs, so it is already on the active
                    // field stack while its own output is written.
                    this.EnsureActiveFieldStack().Push(item as Field);
                    this.WriteField(item as Field);
                    break;
                }
            case DocumentObjectType.MergeField:
                {
                    this.WriteMergeField(item as MergeField);
                    break;
                }
            case DocumentObjectType.CheckBox:
                {
                    this.WriteCheckBoxField(item as CheckBoxFormField);
                    break;
                }
            case DocumentObjectType.DropDownFormField:
                {
                    this.WriteDropDownField(item as DropDownFormField);
                    break;
                }
            case DocumentObjectType.Symbol:
                {
                    this.WriteSymbol(item as Symbol);
                    break;
                }
            case DocumentObjectType.TOC:
                {
                    this.WriteTableOfContents(item as TableOfContent);
                    break;
                }
            case DocumentObjectType.SeqField:
                {
                    this.WriteSimpleField(item as SequenceField);
                    break;
                }
            case DocumentObjectType.TextFormField:
                {
                    this.WriteTextFieldShell(item as TextFormField);
                    break;
                }
            case DocumentObjectType.FieldMark:
                {
                    this.WriteFieldMark(item as FieldMark);
                    break;
                }
            case DocumentObjectType.Comment:
                {
                    this.WriteComment(item as Comment);
                    break;
                }
            case DocumentObjectType.CommentMark:
                {
                    this.WriteCommentMark(item as CommentMark);
                    break;
                }
            case DocumentObjectType.Footnote:
                {
                    this.WriteNoteReference(item as Footnote);
                    break;
                }
            case DocumentObjectType.TextBox:
                {
                    this.WriteTextBox2(item as TextBox);
                    break;
                }
            case DocumentObjectType.OleObject:
                {
                    this.WriteOleObject(item as DocOleObject);
                    break;
                }
            case DocumentObjectType.Picture:
                {
                    this.WritePicture2(item as DocPicture);
                    break;
                }
            case DocumentObjectType.Shape:
                {
                    // Shapes in a header or footer story set headerFooterType and isHeaderFooter
                    // so that ExportShape can read them during this call.
                    if (item.OwnerParagraph != null && this.GetOwningStory(item.OwnerParagraph) is HeaderFooter)
                    {
                        this.headerFooterType = (this.GetOwningStory(item.OwnerParagraph) as HeaderFooter).Type;
                        this.isHeaderFooter = true;
                    }

                    this.ExportShape(item as ShapeObject);
                    // Only isHeaderFooter is reset afterwards; headerFooterType keeps the last
                    // header/footer type until another shape overwrites it.
                    this.isHeaderFooter = false;
                    break;
                }
            case DocumentObjectType.ShapeGroup:
                {
                    this.WriteShapeGroup(item as ShapeGroup);
                    break;
                }
            case DocumentObjectType.Ruby:
                {
                    this.WriteShapeObject(item as RubyText);
                    break;
                }
            // Every type listed here, and any value not handled by another case, is written
            // through WriteParagraph.
            case DocumentObjectType.Table:
            case DocumentObjectType.TableRow:
            case DocumentObjectType.TableCell:
            case DocumentObjectType.TextRange:
            case DocumentObjectType.CommentEnd:
            case DocumentObjectType.ControlField:
            case DocumentObjectType.EmbededField:
            case DocumentObjectType.ShapePath:
            case DocumentObjectType.ShapeRect:
            case DocumentObjectType.SDTBlockContent:
            case DocumentObjectType.SDTInlineContent:
            case DocumentObjectType.SDTRowContent:
            case DocumentObjectType.SDTCellContent:
            case DocumentObjectType.StructureDocumentTagRow:
            case DocumentObjectType.StructureDocumentTagCell:
            case DocumentObjectType.SmartTag:
            case DocumentObjectType.CustomXml:
            case DocumentObjectType.OfficeMath:
            case DocumentObjectType.System:
            case DocumentObjectType.ShapeLine:
            case DocumentObjectType.Undefined:
            default:
            {
                this.WriteParagraph(item);
                break;
            }
            case DocumentObjectType.Break:
                {
                    Break brk = item as Break;
                    // A page break inside floating content is dropped without output; every other
                    // break, and page breaks outside such content, go to WriteBreak.
                    if (brk.BreakType == BreakType.PageBreak && this.IsInsideFloatingContent(item))
                    {
                        break;
                    }

                    this.WriteBreak(brk);
                    break;
                }
            case DocumentObjectType.BookmarkStart:
                {
                    // Bookmark starts and ends are not written while inSdtCell is set.
                    if (!this.inSdtCell)
                    {
                        this.WriteBookmarkStart(item as BookmarkStart);
                    }
                    break;
                }
            case DocumentObjectType.BookmarkEnd:
                {
                    if (!this.inSdtCell)
                    {
                        this.WriteBookmarkEnd(item as BookmarkEnd);
                    }
                    break;
                }
            case DocumentObjectType.PermissionStart:
                {
                    // Permission starts and ends are not written while inPermissionRange is set.
                    if (!this.inPermissionRange)
                    {
                        this.WritePermissionStart(item as PermissionStart);
                    }
                    break;
                }
            case DocumentObjectType.PermissionEnd:
                {
                    if (!this.inPermissionRange)
                    {
                        this.WritePermissionEnd(item as PermissionEnd);
                    }
                    break;
                }
            case DocumentObjectType.XmlParaItem:
                {
                    this.WriteShape(item as XmlParagraphItem);
                    break;
                }
        }
        if (isEnd)
        {
            this.writer.EndElement();
        }
    }

    /// <summary>
    /// Writes a ruby item as two nested elements holding, in this order, its metrics, its base text
    /// and the ruby text itself; a null item writes nothing.
    /// </summary>
    private void WriteShapeObject(RubyText rubyText)
    {
        int index = 5;
        if (rubyText == null)
        {
            return;
        }

        this.writer.StartFullElement(BookmarkStart.DecodeString("极败久本气元佥本", index), BookmarkStart.DecodeString("极败久本气元佥本", index), this.namespaceMap[BookmarkStart.DecodeString("极败久本气元佥本", index)]);
        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败久本气元佥本", index), this.namespaceMap[BookmarkStart.DecodeString("极败久本气元佥本", index)]);
        this.WriteShapeMetrics(rubyText);
        // Overload resolution picks WriteShape(RubyText) here, which writes the base range rather
        // than the XmlParagraphItem form used by ExportObject.
        this.WriteShape(rubyText);
        // The ruby item itself, cast to TextRange, supplies the ruby text; WriteTextRange wraps it
        // in its own element.
        this.WriteTextRange((TextRange)rubyText);
        this.writer.EndElement();
        this.writer.EndElement();
    }

    /// <summary>
    /// Writes the ruby metrics as one element with four children: an alignment name, then the base,
    /// phonetic and ruby font sizes; a null item writes nothing.
    /// </summary>
    private void WriteShapeMetrics(RubyText rubyText)
    {
        int index = 13;
        if (rubyText == null)
        {
            return;
        }

        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败公本气元佥本", index), this.namespaceMap[BookmarkStart.DecodeString("极败公本气元佥本", index)]);
        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败公本气元佥本", index), this.namespaceMap[BookmarkStart.DecodeString("极败公本气元佥本", index)]);
        this.writer.WriteEncodedAttribute(BookmarkStart.DecodeString("极败公本气元佥本", index), this.namespaceMap[BookmarkStart.DecodeString("极败公本气元佥本", index)], this.GetAlignmentName(rubyText.Alignment()));
        this.writer.EndElement();

        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败公本气元佥本", index), this.namespaceMap[BookmarkStart.DecodeString("极败公本气元佥本", index)]);
        // Each size is doubled before it is written, for example a base font size of 10.5 is
        // written as "21".
        this.writer.WriteEncodedAttribute(BookmarkStart.DecodeString("极败公本气元佥本", index), this.namespaceMap[BookmarkStart.DecodeString("极败公本气元佥本", index)], (rubyText.BaseFontSize() * 2f).ToString());
        this.writer.EndElement();

        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败公本气元佥本", index), this.namespaceMap[BookmarkStart.DecodeString("极败公本气元佥本", index)]);
        this.writer.WriteEncodedAttribute(BookmarkStart.DecodeString("极败公本气元佥本", index), this.namespaceMap[BookmarkStart.DecodeString("极败公本气元佥本", index)], (rubyText.PhoneticSize() * 2f).ToString());
        this.writer.EndElement();

        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败公本气元佥本", index), this.namespaceMap[BookmarkStart.DecodeString("极败公本气元佥本", index)]);
        this.writer.WriteEncodedAttribute(BookmarkStart.DecodeString("极败公本气元佥本", index), this.namespaceMap[BookmarkStart.DecodeString("极败公本气元佥本", index)], (rubyText.FontSize() * 2f).ToString());
        this.writer.EndElement();
        this.writer.EndElement();
    }

    /// <summary>
    /// Maps the ruby alignment value to the name written in the metrics; values not named in the
    /// switch fall through to the final return.
    /// </summary>
    private string GetAlignmentName(RevisionType alignment)
    {
        int index = 7;
        switch (alignment)
        {
            case RevisionType.Single:
                {
                    return BookmarkStart.DecodeString("枰技则", index);
                }
            case RevisionType.Vertical:
                {
                    return BookmarkStart.DecodeString("枰技则", index);
                }
            case RevisionType.Horizontal:
                {
                    return BookmarkStart.DecodeString("枰技则", index);
                }
            case RevisionType.Diagonal:
                {
                    return BookmarkStart.DecodeString("枰技则", index);
                }
            case RevisionType.Cross:
                {
                    return BookmarkStart.DecodeString("枰技则", index);
                }
            case RevisionType.DiagCross:
                {
                    return BookmarkStart.DecodeString("枰技则", index);
                }
        }
        return BookmarkStart.DecodeString("枰技则", index);
    }

    /// <summary>
    /// Wraps the ruby's base range in one element and writes its content through WriteParagraph; a
    /// null item writes nothing.
    /// </summary>
    private void WriteShape(RubyText rubyText)
    {
        int index = 17;
        if (rubyText == null)
        {
            return;
        }

        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败厥本元", index), this.namespaceMap[BookmarkStart.DecodeString("极败厥本元", index)]);
        this.WriteParagraph(rubyText.BaseRange());
        this.writer.EndElement();
    }

    /// <summary>
    /// Wraps the given text range in one element and writes its content through WriteParagraph; a
    /// null range writes nothing.
    /// </summary>
    private void WriteTextRange(TextRange textRange)
    {
        int index = 10;
        if (textRange == null)
        {
            return;
        }

        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败勲本元", index), this.namespaceMap[BookmarkStart.DecodeString("极败勲本元", index)]);
        this.WriteParagraph(textRange);
        this.writer.EndElement();
    }

    /// <summary>
    /// Returns true only when the item has an owner paragraph inside a HeaderFooter that is not the
    /// section's FooterOdd, FooterEven or FooterFirstPage entry, and the item has no previous
    /// sibling.
    /// </summary>
    private bool IsFooterParagraph(ParagraphBase item)
    {
        HeaderFooter hf = null;
        Section section;
        if (item.OwnerParagraph != null)
        {
            // Without an owning header or footer the item never qualifies, so watermarks in body
            // text are not written by this path.
            hf = item.GetOwnerHeaderFooter();
            if (hf == null)
            {
                return false;
            }
            section = hf.Owner as Section;
            // The three footer slots are compared by reference, so a header/footer found in any of
            // them returns false even if it is the first child.
            if (section.HeadersFooters[HeaderFooterType.FooterOdd] == hf)
            {
                return false;
            }
            else if (section.HeadersFooters[HeaderFooterType.FooterEven] == hf)
            {
                return false;
            }
            else if (section.HeadersFooters[HeaderFooterType.FooterFirstPage] == hf)
            {
                return false;
            }
            else if (item.PreviousSibling == null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Chooses the text or picture routine from the watermark's Type; any type other than
    /// TextWatermark is treated as a picture watermark.
    /// </summary>
    private void WriteWatermark(WatermarkBase watermark)
    {
        if (watermark.Type == WatermarkType.TextWatermark)
        {
            this.WriteTextWatermark((watermark as TextWatermark));
        }
        else
        {
            this.WritePictureWatermark((watermark as PictureWatermark));
        }
    }

    /// <summary>
    /// Writes a text watermark as three nested elements plus a style child, closing four elements
    /// at the end so the writer is back at its starting depth.
    /// </summary>
    private void WriteTextWatermark(TextWatermark watermark)
    {
        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), this.namespaceMap[BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12)]);
        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), this.namespaceMap[BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12)]);
        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), this.namespaceMap[BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12)]);
        // A new Guid is appended on each call, so two watermarks written by the same writer never
        // share this attribute value.
        this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12) + Guid.NewGuid().ToString());
        this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12));
        this.writer.WriteEncodedAttribute(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), this.namespaceMap[BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12)], BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12));
        // The string returned by SerializeTextWatermark is written unchanged as an attribute of
        // the shape.
        string fontName = this.SerializeTextWatermark(watermark);
        this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), fontName);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // The watermark colour is written as a prefix followed by the hex string from ColorToHex.
        this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12) + this.ColorToHex(watermark.Color));
        this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12));
        // The extra child element is written only for semitransparent watermarks; it is opened and
        // closed here, so the nesting below is the same either way.
        if (watermark.Semitransparent)
        {
            this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), this.namespaceMap[BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12)]);
            this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12));
            this.writer.EndElement();
        }

        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), this.namespaceMap[BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12)]);
        // The builder is cleared before use, so the style string holds only the parts appended
        // below.
        sb.Remove(0, sb.Length);
        sb.Append(BookmarkStart.DecodeString("极败猲本乕久莕州丟吧久乍", 12) + this.NewLine);
        // Every occurrence of the InvalidChars sequence is removed from the font name before it
        // goes into the style string.
        sb.Append(watermark.FontName.Replace(this.InvalidChars, string.Empty));
        sb.Append(this.NewLine);
        // Sizes 36 and 144 write one fixed fragment; any other size writes a prefix, the number
        // and a suffix, for example 72 gives prefix, "72", suffix.
        if (watermark.FontSize == 36 || watermark.FontSize == 144)
        {
            sb.Append(BookmarkStart.DecodeString("极败友本州经冠", 12));
        }
        else
        {
            sb.Append(BookmarkStart.DecodeString("极败南本州经冠", 12));
            sb.Append(watermark.FontSize);
            sb.Append(BookmarkStart.DecodeString("极败如本州经冠", 12));
        }

        this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), sb.ToString());
        // The watermark text is written with every InvalidChars sequence removed, the same way as
        // the font name.
        this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败嫂本工经冠勠九乕久本州经冠", 12), watermark.Text.Replace(this.InvalidChars, string.Empty));
        this.writer.EndElement();
        // These four EndElement calls close the style child and the three elements opened at the
        // start of the method.
        this.writer.EndElement();
        this.writer.EndElement();
        this.writer.EndElement();
    }

    /// <summary>
    /// Writes a picture watermark as three nested elements plus an image child, closing four
    /// elements at the end so the writer is back at its starting depth.
    /// </summary>
    private void WritePictureWatermark(PictureWatermark watermark)
    {
        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败起本久", 2), this.namespaceMap[BookmarkStart.DecodeString("极败起本久", 2)]);
        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败起本久", 2), this.namespaceMap[BookmarkStart.DecodeString("极败起本久", 2)]);
        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败起本久", 2), this.namespaceMap[BookmarkStart.DecodeString("极败起本久", 2)]);
        // A new Guid is appended on each call, so each picture watermark gets its own value for
        // this attribute.
        this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败起本久", 2), BookmarkStart.DecodeString("极败起本久", 2) + Guid.NewGuid().ToString());
        this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败起本久", 2), BookmarkStart.DecodeString("极败起本久", 2));
        this.writer.WriteEncodedAttribute(BookmarkStart.DecodeString("极败起本久", 2), this.namespaceMap[BookmarkStart.DecodeString("极败起本久", 2)], BookmarkStart.DecodeString("极败起本久", 2));
        // The string returned by SerializePictureWatermark is written as an attribute of the shape
        // before the image child is opened.
        string imageRId = this.SerializePictureWatermark(watermark);
        this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败起本久", 2), imageRId);
        this.writer.StartElementInNamespace(BookmarkStart.DecodeString("极败起本久", 2), this.namespaceMap[BookmarkStart.DecodeString("极败起本久", 2)]);
        // A new generated name is stored in ImageRelationId and written on the image child, so
        // code that runs after this call sees the last name used.
        this.ImageRelationId = this.NextGeneratedName();
        this.writer.WriteEncodedAttribute(BookmarkStart.DecodeString("极败起本久", 2), this.namespaceMap[BookmarkStart.DecodeString("极败起本久", 2)], this.ImageRelationId);
        // Washout watermarks get two extra attributes on the image child; other picture watermarks
        // leave these attributes out.
        if (watermark.IsWashout)
        {
            this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败起本久", 2), BookmarkStart.DecodeString("极败起本久", 2));
            this.writer.WriteQualifiedAttribute(BookmarkStart.DecodeString("极败起本久", 2), BookmarkStart.DecodeString("极败起本久", 2));
        }

        this.writer.EndElement();
        this.writer.EndElement();
        this.writer.EndElement();
        this.writer.EndElement();
    }
}
