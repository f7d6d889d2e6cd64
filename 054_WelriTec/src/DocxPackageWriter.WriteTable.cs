internal partial class DocxPackageWriter : System.IDisposable
{
    private void WriteTable2(WelriTec.Table table)
    {
        int key = 16;
        writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);

        if (table._ColumnWidths.Count != 0)
            WriteColumnWidthList(table._ColumnWidths);
        else if (table.TableGrid.Count != 0)
            FormatIntList(table.TableGrid);

        if (table.TableGridRevision != null && table.TrackTableGrid.Count != 0)
        {
            writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
            writer.vcq(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)], NextId2());
            writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
            FormatIntList(table.TrackTableGrid);
            writer.vcq();
            writer.vcq();
        }

        writer.vcq();
    }

    private void FormatIntList(System.Collections.Generic.List<float> positions)
    {
        float previous = positions[0];
        float current = 0f;
        int count = positions.Count;
        for (int i = 1; i < count; i++)
        {
            current = positions[i];
            WriteColumnWidth(current - previous);
            previous = current;
        }
    }

    private void WriteColumnWidthList(System.Collections.ArrayList widths)
    {
        foreach (object width in widths)
        {
            int value = System.Convert.ToInt32(width);
            WriteColumnWidth(value);
        }
    }

    private void WriteColumnWidth(float width)
    {
        int key = 4;
        int rounded = (int)System.Math.Round((double)width);
        writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
        writer.vcq(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)], rounded.ToString());
        writer.vcq();
    }

    private string GenerateBookmarkName()
    {
        int key = 1;
        int value = idGenerator.Next(0, int.MaxValue);
        return value.ToString(WelriTec.Collections.ColumnCollection.b("", key)).ToUpper().PadLeft(8, '0');
    }

    private string GenerateShapeName()
    {
        int key = 10;
        int value = idGenerator.Next(0, int.MaxValue);
        return value.ToString(WelriTec.Collections.ColumnCollection.b("", key)).ToUpper().PadLeft(8, '0');
    }

    private void EnsureColumnBreak(WelriTec.Interface.IDocumentObject item)
    {
        int key = 5;

        if (!(item is WelriTec.Documents.Paragraph))
            return;

        if (!(item as WelriTec.Documents.Paragraph).Format.IsColumnBreakAfter)
            return;

        if (item.NextSibling is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph next = item.NextSibling as WelriTec.Documents.Paragraph;
            next.Items.Insert(0, new WelriTec.Break(next.Document, WelriTec.Documents.BreakType.ColumnBreak));
            return;
        }

        writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
        WriteBreakType(WelriTec.Documents.BreakType.ColumnBreak);
        writer.vcq();
    }

#if WELRITEC_DOCXPACKAGEWRITER153_WRITEITEM_COPY
    internal void WriteItem(WelriTec.Fields.ParagraphBase item)
    {
        bool revisionWritten;
        WelriTec.Break breakItem;
        WelriTec.Documents.DocumentObjectType documentObjectType;

        if (item is WelriTec.WatermarkBase && ShouldExportParagraph(item) && !isDirty && (object)lastParagraph == (object)item.OwnerParagraph)
        {
            WriteWatermark(item as WelriTec.WatermarkBase);
            isDirty = true;
        }

        if (IsInsideTextBoxField(item))
            return;

        revisionWritten = WriteRevisionIfAny(item);
        documentObjectType = item.DocumentObjectType;

        switch (documentObjectType)
        {
            case WelriTec.Documents.DocumentObjectType.StructureDocumentTagInline:
                WriteInlineStructureTag(item as WelriTec.Documents.StructureDocumentTagInline);
                break;
            case WelriTec.Documents.DocumentObjectType.Picture:
                WritePicture3(item as WelriTec.Fields.DocPicture);
                break;
            case WelriTec.Documents.DocumentObjectType.Field:
                EnsurePendingFields().Push(item as WelriTec.Fields.Field);
                WriteField2(item as WelriTec.Fields.Field);
                break;
            case WelriTec.Documents.DocumentObjectType.FieldMark:
                WriteFieldMark(item as WelriTec.Fields.FieldMark);
                break;
            case WelriTec.Documents.DocumentObjectType.MergeField:
                WriteMergeField(item as WelriTec.Fields.MergeField);
                break;
            case WelriTec.Documents.DocumentObjectType.SeqField:
                WriteSequenceField(item as WelriTec.Fields.SequenceField);
                break;
            case WelriTec.Documents.DocumentObjectType.TextFormField:
                WriteTextFormField(item as WelriTec.Fields.TextFormField);
                break;
            case WelriTec.Documents.DocumentObjectType.DropDownFormField:
                WriteDropDownField(item as WelriTec.Fields.DropDownFormField);
                break;
            case WelriTec.Documents.DocumentObjectType.CheckBox:
                WriteCheckBoxField(item as WelriTec.Fields.CheckBoxFormField);
                break;
            case WelriTec.Documents.DocumentObjectType.BookmarkStart:
                if (!inBookmark)
                    WriteBookmarkStart(item as WelriTec.BookmarkStart);
                break;
            case WelriTec.Documents.DocumentObjectType.BookmarkEnd:
                if (!inBookmark)
                    WriteBookmarkEnd(item as WelriTec.BookmarkEnd);
                break;
            case WelriTec.Documents.DocumentObjectType.Shape:
                if (item.OwnerParagraph != null && GetOwnerContainer((WelriTec.DocumentObject)item.OwnerParagraph) is WelriTec.HeaderFooter)
                {
                    headerFooterType = (GetOwnerContainer((WelriTec.DocumentObject)item.OwnerParagraph) as WelriTec.HeaderFooter).Type;
                    inHeaderFooter = true;
                }
                WriteShape(item as global::ShapeObject);
                inHeaderFooter = false;
                break;
            case WelriTec.Documents.DocumentObjectType.ShapeGroup:
                WriteShapeContainer(item as GroupShape);
                break;
            case WelriTec.Documents.DocumentObjectType.Comment:
                WriteComment(item as WelriTec.Fields.Comment);
                break;
            case WelriTec.Documents.DocumentObjectType.Footnote:
                ExportFootnote(item as WelriTec.Fields.Footnote);
                break;
            case WelriTec.Documents.DocumentObjectType.TextBox:
                WriteTextBox(item as WelriTec.Fields.TextBox);
                break;
            case WelriTec.Documents.DocumentObjectType.Break:
                breakItem = item as WelriTec.Break;
                if (breakItem.BreakType != WelriTec.Documents.BreakType.PageBreak || !IsInNonBodyContainer((WelriTec.DocumentObject)item))
                    WriteBreakElement(breakItem);
                break;
            case WelriTec.Documents.DocumentObjectType.Symbol:
                WriteSymbol(item as WelriTec.Fields.Symbol);
                break;
            case WelriTec.Documents.DocumentObjectType.TOC:
                WriteTableOfContents(item as WelriTec.Fields.TableOfContent);
                break;
            case WelriTec.Documents.DocumentObjectType.XmlParaItem:
                WriteShape(item as PictureParagraph);
                break;
            case WelriTec.Documents.DocumentObjectType.CommentMark:
                WriteCommentMark(item as WelriTec.Documents.CommentMark);
                break;
            case WelriTec.Documents.DocumentObjectType.OleObject:
                WriteOleObjectContent(item as WelriTec.Fields.DocOleObject);
                break;
            case WelriTec.Documents.DocumentObjectType.Ruby:
                WriteShape(item as DocumentWrapper);
                break;
            default:
                ProcessParagraph(item);
                break;
        }

        if (revisionWritten)
            writer.vcq();
    }

    private void WriteShape(DocumentWrapper ruby)
    {
        int key = 6;
        if (ruby == null)
            return;

        writer.vco(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
        writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
        WriteShapeMargins(ruby);
        WriteShapeParagraph(ruby);
        WriteParagraphs((WelriTec.Fields.TextRange)ruby);
        writer.vcq();
        writer.vcq();
    }

    private void WriteShapeMargins(DocumentWrapper ruby)
    {
        int key = 11;
        if (ruby == null)
            return;

        writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);

        writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
        writer.vcq(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)], GetRubyAlignValue(ruby.adcb()));
        writer.vcq();

        writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
        float textSize = ruby.adbz() * 2f;
        writer.vcq(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)], textSize.ToString());
        writer.vcq();

        writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
        float raise = ruby.adca() * 2f;
        writer.vcq(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)], raise.ToString());
        writer.vcq();

        writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
        float baseTextSize = ruby.adcc() * 2f;
        writer.vcq(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)], baseTextSize.ToString());
        writer.vcq();

        writer.vcq();
    }

    private string GetRubyAlignValue(WelriTec.Documents.RubyAlign align)
    {
        int key = 3;
        switch (align)
        {
            case WelriTec.Documents.RubyAlign.Right:
                return WelriTec.Collections.ColumnCollection.b("", key);
            case WelriTec.Documents.RubyAlign.DistributeSpace:
                return WelriTec.Collections.ColumnCollection.b("", key);
            case WelriTec.Documents.RubyAlign.RightVertical:
                return WelriTec.Collections.ColumnCollection.b("", key);
            case WelriTec.Documents.RubyAlign.DistributeLetter:
                return WelriTec.Collections.ColumnCollection.b("", key);
            case WelriTec.Documents.RubyAlign.Left:
                return WelriTec.Collections.ColumnCollection.b("", key);
            case WelriTec.Documents.RubyAlign.Center:
            default:
                return WelriTec.Collections.ColumnCollection.b("", key);
        }
    }

    private void WriteShapeParagraph(DocumentWrapper ruby)
    {
        int key = 11;
        if (ruby == null)
            return;

        writer.vcr(WelriTec.Collections.ColumnCollection.b("", key), namespaceMap[WelriTec.Collections.ColumnCollection.b("", key)]);
        ProcessParagraph((WelriTec.Fields.ParagraphBase)ruby.adby());
        writer.vcq();
    }
#endif
}
