/// <summary>
/// Serializes a worksheet's drawing shapes into a binary stream. WriteResources first rebuilds
/// every shape's property chunks, then walks the top-level shapes and sends each to WriteGroup,
/// WriteLeaf or WriteItem, and finally appends the shape writer's cached data in pieces of at most
/// 8224 bytes. The container header goes out only with the first top-level shape, passed down as
/// the isFirst flag. WriteItem writes a shape record and payload, then hands shapes with extra data
/// or an embedded sheet to WriteChildren, which picks a text source by ShapeKind for WriteEntry.
/// groupStack is shared by every shape record WriteItem builds, and WriteGroup trims it.
/// </summary>
internal class ResourceTreeWriter {
    private WorkbookContext context;

    private Worksheet2 worksheet;

    private ShapeCollection shapes;

    private BinaryStreamWriter writer;

    private SheetRecordWriter2 sheetWriter;

    /// <summary>
    /// Passed to every BuildShapeRecord call; WriteGroup removes its last entry after each group.
    /// </summary>
    private System.Collections.ArrayList groupStack;

    internal ResourceTreeWriter(WorkbookContext context, Worksheet2 worksheet, ShapeCollection shapes, BinaryStreamWriter writer) {
        this.context = context;
        this.worksheet = worksheet;
        this.shapes = shapes;
        this.writer = writer;
        groupStack = new System.Collections.ArrayList();
        // sheetWriter is only created when the worksheet has children and otherwise stays null;
        // only the EmbeddedSheet branch of WriteChildren uses it.
        if (worksheet.Children().Count != 0) {
            sheetWriter = new SheetRecordWriter2(context, worksheet.Count(), worksheet.Children(), writer);
        }
    }

    internal void WriteResources() {
        DrawingObject item;
        byte[] data;
        int offset;
        int remaining;
        RecordBuilder builder;
        bool isFirst = true;
        System.Collections.IEnumerator enumerator = shapes.GetEnumerator();
        // Every shape's property table (geometry, fill) is rebuilt from its current state before
        // any is written.
        try {
            while (enumerator.MoveNext()) {
                DrawingObject shape = (DrawingObject) enumerator.Current;
                shape.get_Context().BuildChunks();
            }
        } finally {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }
        // Second pass: emits the records, now that every shape's chunks are current.
        enumerator = shapes.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                item = (DrawingObject) enumerator.Current;
                // Nested shapes are skipped here; children are only written through WriteGroup,
                // from the group's child array.
                if (item.IsNestedShape()) {
                    continue;
                }
                // A hyperlink flag is treated as marking a group, and the cast to ShapeGroup2
                // depends on that.
                if (item.HasHyperlink()) {
                    WriteGroup((ShapeGroup2) item, isFirst);
                }
                else if (item.HasTextFrame()) {
                    WriteLeaf(item, isFirst);
                }
                else {
                    WriteItem(item, isFirst);
                }
                // Cleared after the first top-level shape, whichever branch wrote it, so the
                // container header appears once.
                isFirst = false;
            }
        } finally {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }
        // With no cache, or a cache without data, nothing is appended.
        if (shapes.Writer.PeekCache() == null) {
            return;
        }
        if (shapes.Writer.PeekCache().Data == null) {
            return;
        }
        data = shapes.Writer.PeekCache().Data;
        // Up to 8224 bytes, including exactly 8224, fit one record: type 236, a 16-bit length,
        // then the bytes.
        if (data.Length <= 8224) {
            writer.Write((ushort) 236);
            writer.Write((ushort) data.Length);
            writer.Write(data);
            return;
        }
        offset = 0;
        remaining = 0;
        builder = new RecordBuilder();
        // Splits larger data. For 20000 bytes, two full 8224-byte pieces are flushed here and the
        // last 3552 bytes below. For 16448 bytes, one piece is flushed here and the second 8224
        // bytes below.
        while (data.Length - offset > 8224) {
            builder.SetData(data, offset, 8224);
            builder.Flush(writer);
            offset += 8224;
        }
        // The loop stops once at most 8224 bytes are left. Since data was over 8224, the tail
        // holds 1 to 8224 bytes.
        remaining = data.Length - offset;
        builder.SetData(data, offset, remaining);
        builder.Flush(writer);
    }

    internal void WriteGroup(ShapeGroup2 group, bool isFirst) {
        DrawingObject child;
        DrawingObject[] children;
        int index;
        // The group's own record is written with the caller's flag. Its children are always
        // written with isFirst false.
        WriteItem(group, isFirst);
        isFirst = false;
        children = group.GetChildArray();
        for (index = 0; index < children.Length; index++) {
            child = children[index];
            // Nested groups recurse. Other children, text-frame shapes included, go through
            // WriteItem, not WriteLeaf.
            if (child.HasHyperlink()) {
                WriteGroup((ShapeGroup2) child, isFirst);
            }
            else {
                WriteItem(child, isFirst);
            }
        }
        // Runs after the whole subtree is written, removing the newest groupStack entry as the
        // recursion unwinds.
        groupStack.RemoveAt(groupStack.Count - 1);
    }

    internal void WriteLeaf(DrawingObject item, bool isFirst) {
        RecordBuilder builder;
        int offset;
        SharedString cell;
        CellRangeState range;
        ushort column;
        int row;
        PacketWriter packet;
        int zOrder;
        int nextRow;
        CellRangeCollection mergedRanges;
        int index;
        RangeBounds bounds;
        string address;
        int addressRow, addressColumn;
        CellRangeScanner scanner;
        ushort rowIndex;
        byte columnIndex;
        PacketWriter namePacket;
        int nameZOrder;
        RecordList2 names;
        int nameIndex;
        builder = new RecordBuilder();
        offset = 0;
        // Only the first anchor record carries the container header. offset is reset to 0 after
        // each flush below.
        if (isFirst) {
            offset = builder.BuildContainerHeader(shapes, item);
        }
        cell = (SharedString) item;
        // Each source kind yields one or more anchor and packet pairs. A source of any other kind
        // writes nothing.
        if (cell.Source() is CellRangeState) {
            range = (CellRangeState) cell.Source();
            column = range.FirstColumn;
            row = range.CurrentRange.FirstY;
            packet = new PacketWriter();
            zOrder = item.ZOrder;
            // One anchor per row or merged block in FirstColumn. For rows 2..6 with a merge over
            // rows 3..4, the anchors span 2-3, 3-5, 5-6 and 6-7, with z-orders ZOrder to ZOrder+3.
            while (row <= range.CurrentRange.LastY) {
                nextRow = row + 1;
                mergedRanges = worksheet.Context().Notifier();
                for (index = 0; index < mergedRanges.Count; index++) {
                    bounds = mergedRanges[index];
                    // A merged area containing the current cell makes the anchor cover the whole
                    // merge. Its end is clamped to one past the range's last row.
                    if (column >= bounds.FirstX && column <= bounds.LastX && row >= bounds.FirstY && row <= bounds.LastY) {
                        if (bounds.LastY <= range.CurrentRange.LastY) {
                            nextRow = bounds.LastY + 1;
                        }
                        else {
                            nextRow = range.CurrentRange.LastY + 1;
                        }
                        break;
                    }
                }
                BorderFormat2 format = cell.get_Context().GetFormat();
                // Width on the format returned by the cell's context grows by one for every anchor
                // written.
                format.Width = format.Width + 1;
                builder.BuildAnchor(item, offset, column, row, nextRow);
                builder.Flush(writer);
                packet.WriteItem(item, zOrder++);
                packet.Flush(writer);
                offset = 0;
                // Stops after writing row 255 regardless of how far the range extends.
                if (row == 255) {
                    return;
                }
                row = nextRow;
            }
            return;
        }
        if (cell.Source() is CellRangeCollection3) {
            // A single anchor is placed at the cell address parsed from the layout filter string,
            // with the item's own ZOrder.
            address = cell.GetSheetLayout().Filter();
            addressRow = 0;
            addressColumn = 0;
            FormatDetector.ParseCellAddress(address, out addressRow, out addressColumn);
            builder.BuildAnchor(item, offset, addressRow, (byte) addressColumn);
            builder.Flush(writer);
            packet = new PacketWriter();
            packet.WriteItem(item, item.ZOrder);
            packet.Flush(writer);
            return;
        }
        if (cell.Source() is CellRangeScanner) {
            scanner = (CellRangeScanner) cell.Source();
            // The column after BaseColumn, truncated to a byte. The anchor spans it and the next
            // column.
            columnIndex = (byte) (scanner.BaseColumn + 1);
            namePacket = new PacketWriter();
            nameZOrder = item.ZOrder;
            names = scanner.Names();
            for (nameIndex = 0; nameIndex < names.Count(); nameIndex++) {
                // Names occupy the rows just above BaseIndex-1. With BaseIndex 10 and 3 names,
                // rowIndex is 6, 7 and 8.
                rowIndex = (ushort) (scanner.BaseIndex - 1 - (names.Count() - nameIndex));
                BorderFormat2 format = cell.get_Context().GetFormat();
                format.Width = format.Width + 1;
                builder.BuildAnchor(item, offset, rowIndex, columnIndex, (byte) (columnIndex + 1));
                builder.Flush(writer);
                namePacket.WriteItem(item, nameZOrder++);
                namePacket.Flush(writer);
                offset = 0;
                // columnIndex never changes in the loop, so at column 255 only the first name is
                // written.
                if (columnIndex == 255) {
                    return;
                }
            }
        }
    }

    internal void WriteItem(DrawingObject item, bool isFirst) {
        RecordBuilder builder;
        int offset;
        PacketWriter packet;
        builder = new RecordBuilder();
        offset = 0;
        if (isFirst) {
            offset = builder.BuildContainerHeader(shapes, item);
        }
        builder.BuildShapeRecord(item, offset, groupStack);
        builder.Flush(writer);
        packet = new PacketWriter();
        packet.WriteItemPayload(item);
        packet.Flush(writer);
        // EmbeddedSheet items get their sub-records even without extra data.
        if (item.HasExtraData() || item.Mode() == ShapeKind.EmbeddedSheet) {
            WriteChildren(item);
        }
    }

    internal void WriteChildren(DrawingObject item) {
        ShapeKind kind;
        kind = item.Mode();
        // Each kind casts to its own type to get a text source. Kinds not listed write nothing.
        switch (kind) {
            case ShapeKind.Worksheet:
                WriteEntry(item, ((WorksheetAccessor) item).GetProps());
                break;
            case ShapeKind.SectionLink:
                WriteEntry(item, ((SectionLink) item).GetProps());
                break;
            case ShapeKind.Chart:
                WriteEntry(item, ((ChartDataFormat2) item).GetProps());
                break;
            case ShapeKind.EmbeddedSheet:
                // Writes the embedded sheet's content through the SheetRecordWriter2 created in
                // the constructor.
                sheetWriter.WriteWorksheet(((StyledCell) item).Style25());
                break;
            case ShapeKind.SheetRecord:
                WriteEntry(item, ((SheetRecord3) item).GetProps());
                break;
            case ShapeKind.Link:
                WriteEntry(item, ((Link2) item).GetProps());
                break;
            case ShapeKind.Visibility:
                WriteEntry(item, ((VisibilityController) item).GetProps());
                break;
            case ShapeKind.DataItem:
                WriteEntry(item, ((DataItem) item).GetProps());
                break;
            case ShapeKind.PageView:
                WriteEntry(item, ((PageView2) item).GetProps());
                break;
            case ShapeKind.ChildCollector:
                WriteEntry(item, ((ChildCollector) item).GetProps());
                break;
            case ShapeKind.Wrapper:
                WriteEntry(item, ((ShapeWrapper) item).GetTarget().Format);
                break;
            case ShapeKind.Paragraph:
                WriteEntry(item, ((ParagraphFormat) item).GetProps());
                break;
        }
    }

    internal void WriteEntry(DrawingObject item, RangeSegmenter text) {
        System.Collections.ArrayList entries;
        RecordBuilder builder;
        PacketSectionBuilder section;
        int textLength, span;
        PacketChunk textWriter;
        builder = new RecordBuilder();
        builder.BuildTextHeader();
        builder.Flush(writer);
        section = new PacketSectionBuilder();
        textLength = 0;
        // Null and empty text both give length 0, which skips the text chunk below. Longer text is
        // truncated to 16 bits, so 70000 characters become 4464.
        if ((text.Text() != null) && (text.Text() != "")) {
            textLength = (ushort) text.Text().Length;
        }
        span = text.Span();
        entries = section.BuildEntries(item, text, span, (ushort) textLength);
        section.WriteTo(writer);
        // The string and the entry list are each followed by their own WriteTo.
        if (textLength != 0) {
            textWriter = new PacketChunk();
            textWriter.WriteUnicodeString(text.Text(), writer);
            textWriter.WriteTo(writer);
            textWriter.WriteEntries(entries);
            textWriter.WriteTo(writer);
        }
    }
}
