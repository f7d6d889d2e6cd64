/// <summary>
/// Writes the node tree held in a CellBuffer to a BinaryStreamWriter. Write walks the top-level
/// nodes and sends containers to WriteGroup, cell blocks to WriteCellBlock and all other nodes to
/// WriteNode, then appends the drawing's group data. WriteGroup recurses into children and pops
/// groupStack, the list every WriteNode call hands to RecordWriter.Prepare. Only the first written
/// node can get options from RecordWriter.GetOptions; all later records use 0. Node content is
/// written by WriteContent, either as attribute blocks through WriteAttributes or as a table
/// through the TableWriter2 built in the constructor.
/// </summary>
internal class GroupWriter
{
    #region Fields

    private Workbook2 workbook;
    private WorkbookContext context;
    private CellBuffer buffer;
    private BinaryStreamWriter writer;
    /// <summary>
    /// Stays null unless the sheet context has at least one list object; it is used only for
    /// BookModel content.
    /// </summary>
    private TableWriter2 tableWriter;
    /// <summary>
    /// Shared stack that WriteNode passes to RecordWriter.Prepare; WriteGroup removes its last
    /// entry after a container's children are written.
    /// </summary>
    private System.Collections.ArrayList groupStack;

    #endregion

    #region Constructor

    internal GroupWriter(Workbook2 A_0, WorkbookContext A_1, CellBuffer A_2, BinaryStreamWriter A_3)
    {
        this.workbook = A_0;
        this.context = A_1;
        this.buffer = A_2;
        this.writer = A_3;
        groupStack = new System.Collections.ArrayList();
        if (context.GetListObjects().Count != 0)
        {
            tableWriter = new TableWriter2(workbook, context.GetSheet(), context.GetListObjects(), this.writer);
        }
    }

    #endregion

    #region Methods

    internal void Write()
    {
        bool first = true;
        // Every node's info is reset in its own pass, skipped nodes included, before any node is
        // written.
        foreach (BorderSettings node in buffer)
        {
            node.GetInfo().Reset();
        }
        foreach (BorderSettings node in buffer)
        {
            if (node.IsSkipped())
            {
                continue;
            }
            if (node.IsContainer())
            {
                WriteGroup((ContainerNode)node, first);
            }
            else if (node.IsCellBlock())
            {
                WriteCellBlock(node, first);
            }
            else
            {
                WriteNode(node, first);
            }
            // Set false only after a node is written, so skipped nodes do not use up the
            // first-node options.
            first = false;
        }
        if (buffer.GetDrawing().GetGroupData() == null)
        {
            return;
        }
        byte[] data = buffer.GetDrawing().GetGroupData().Bytes;
        if (data == null)
        {
            return;
        }
        // Data longer than 0x2020 bytes is split into 0x2020-byte chunks plus a remainder. For
        // example, 0x5000 (20480) bytes gives chunks of 8224, 8224 and 4032. Data of exactly
        // 0x2020 bytes takes the single-record path.
        if (data.Length > 0x2020)
        {
            int offset = 0;
            RecordWriter chunkWriter = new RecordWriter();
            int remaining = data.Length - offset;
            while (remaining > 0x2020)
            {
                chunkWriter.Prepare(data, offset, 0x2020);
                chunkWriter.WriteTo(writer);
                offset = offset + 0x2020;
                remaining = data.Length - offset;
            }
            chunkWriter.Prepare(data, offset, remaining);
            chunkWriter.WriteTo(writer);
            return;
        }
        // The header is the 0xEC tag, then a 16-bit length; the length cannot exceed 0x2020 here.
        writer.Write((ushort)0xEC);
        writer.Write((ushort)data.Length);
        writer.Write(data);
    }

    internal void WriteGroup(ContainerNode A_0, bool A_1)
    {
        WriteNode(A_0, A_1);
        // Only the container itself can carry the first-node options; its children are always
        // written with false.
        A_1 = false;
        foreach (BorderSettings child in A_0.GetChildren())
        {
            if (child.IsContainer())
            {
                WriteGroup((ContainerNode)child, A_1);
            }
            else
            {
                WriteNode(child, A_1);
            }
        }
        // Pops the entry for this container after all its descendants are written. An empty list
        // here would make RemoveAt throw.
        groupStack.RemoveAt(groupStack.Count - 1);
    }

    internal void WriteCellBlock(BorderSettings A_0, bool A_1)
    {
        RecordWriter recordWriter = new RecordWriter();
        int options = 0;
        if (A_1)
        {
            options = recordWriter.GetOptions(buffer, A_0);
        }
        ContainerRecord record = (ContainerRecord)A_0;
        if (record.GetContent() is ElementNode)
        {
            ElementNode element = (ElementNode)record.GetContent();
            ushort row = element.GetRow();
            int column = element.GetRange().startColumn;
            ReferenceWriter reference = new ReferenceWriter();
            int index = A_0.GetIndex();
            // Writes one record per column or per merged span, moving column to next each time.
            while (column <= element.GetRange().endColumn)
            {
                int next = column + 1;
                ItemList2 ranges = context.GetMergeInfo().GetRanges();
                for (int pos = 0; pos < ranges.Count; pos++)
                {
                    CellRange5 merged = ranges.GetRange(pos);
                    if (row < merged.startRow || row > merged.lastColumn)
                    {
                        continue;
                    }
                    if (column < merged.startColumn || column > merged.endColumn)
                    {
                        continue;
                    }
                    // Inside a merged range the record spans up to the merge end, clipped to the
                    // element's end. For example, with element columns 2..6 and a merge over 3..4,
                    // records start at 2, 3, 5 and 6.
                    if (merged.endColumn <= element.GetRange().endColumn)
                        next = merged.endColumn + 1;
                    else
                        next = element.GetRange().endColumn + 1;
                    break;
                }
                FrameHeader header = record.GetInfo().GetFrameHeader();
                // Each record written for this block adds one to the shared frame header count.
                header.SetCount(header.GetCount() + 1);
                recordWriter.Prepare(A_0, options, row, column, next);
                recordWriter.WriteTo(writer);
                reference.Prepare(A_0, index++);
                reference.WriteTo(writer);
                // Options go only on the block's first record.
                options = 0;
                // Column 255 ends the block at once.
                if (column == 255)
                {
                    return;
                }
                column = next;
            }
        }
        else if (record.GetContent() is GroupNode2)
        {
            string address = record.GetCell().GetAddress();
            int row = 0;
            int column = 0;
            // The column parsed from the cell address is truncated to a byte for the record.
            DateConverter.ParseAddress(address, out row, out column);
            recordWriter.Prepare(A_0, options, row, (byte)column);
            recordWriter.WriteTo(writer);
            ReferenceWriter reference = new ReferenceWriter();
            reference.Prepare(A_0, (int)A_0.GetIndex());
            reference.WriteTo(writer);
        }
        else if (record.GetContent() is ChunkInfo)
        {
            ChunkInfo chunk = (ChunkInfo)record.GetContent();
            byte column = (byte)(chunk.column + 1);
            ReferenceWriter reference = new ReferenceWriter();
            int index = A_0.GetIndex();
            CellCollection cells = chunk.GetCells();
            for (int pos = 0; pos < cells.GetCount(); pos++)
            {
                // Rows run upward to chunk.row - 2. For example, with row 10 and 3 cells the rows
                // are 6, 7 and 8, all in column chunk.column + 1.
                ushort row = (ushort)(chunk.row - 1 - (cells.GetCount() - pos));
                FrameHeader header = record.GetInfo().GetFrameHeader();
                header.SetCount(header.GetCount() + 1);
                recordWriter.Prepare(A_0, options, row, column, (byte)(column + 1));
                recordWriter.WriteTo(writer);
                reference.Prepare(A_0, index++);
                reference.WriteTo(writer);
                options = 0;
                // The column does not change inside this loop, so with column 255 only the first
                // cell is written.
                if (column == 255)
                {
                    return;
                }
            }
        }
    }

    internal void WriteNode(BorderSettings A_0, bool A_1)
    {
        RecordWriter recordWriter = new RecordWriter();
        int options = 0;
        if (A_1)
        {
            options = recordWriter.GetOptions(buffer, A_0);
        }
        // The record is built with the current groupStack so it can reflect the enclosing
        // containers.
        recordWriter.Prepare(A_0, options, groupStack);
        recordWriter.WriteTo(writer);
        ReferenceWriter reference = new ReferenceWriter();
        reference.Prepare(A_0);
        reference.WriteTo(writer);
        // BookModel nodes always get content written, whether HasContent is true or not.
        if (A_0.HasContent() || A_0.GetKind() == NodeKind2.BookModel)
        {
            WriteContent(A_0);
        }
    }

    internal void WriteContent(BorderSettings A_0)
    {
        switch (A_0.GetKind())
        {
            case NodeKind2.Cursor:
                WriteAttributes(A_0, ((Cursor)A_0).GetAttributes());
                break;
            case NodeKind2.ChildTable:
                WriteAttributes(A_0, ((ChildTable)A_0).GetAttributes());
                break;
            case NodeKind2.ColorRecord:
                WriteAttributes(A_0, ((ColorRecord2)A_0).GetAttributes());
                break;
            case NodeKind2.Header:
                WriteAttributes(A_0, ((HeaderRecord)A_0).GetAttributes());
                break;
            case NodeKind2.Label:
                WriteAttributes(A_0, ((LabelCell)A_0).GetAttributes());
                break;
            case NodeKind2.ExtendedCell:
                WriteAttributes(A_0, ((ExtendedCell)A_0).GetAttributes());
                break;
            // BookModel content goes to tableWriter rather than WriteAttributes.
            case NodeKind2.BookModel: tableWriter.Write(((BookModel)A_0).GetTable());
                break;
            case NodeKind2.LinkedFormat:
                WriteAttributes(A_0, ((LinkedFormatNode)A_0).GetAttributes());
                break;
            case NodeKind2.Drop:
                WriteAttributes(A_0, ((DropRecord)A_0).GetAttributes());
                break;
            case NodeKind2.Embedded:
                // Embedded records take their attributes from their model, not from the node
                // itself.
                WriteAttributes(A_0, ((EmbeddedRecord)A_0).GetModel().GetAttributes());
                break;
            case NodeKind2.SheetBinding:
                WriteAttributes(A_0, ((SheetBinding)A_0).GetAttributes());
                break;
            case NodeKind2.PageCache:
                WriteAttributes(A_0, ((PageCache)A_0).GetAttributes());
                break;
            // Any other kind writes no content after the node's record and reference.
            default:
                break;
        }
    }

    internal void WriteAttributes(BorderSettings A_0, AttributeList A_1)
    {
        System.Collections.ArrayList entries;
        RecordWriter recordWriter = new RecordWriter();
        // The argument-free record is written before the attribute block.
        recordWriter.Prepare();
        recordWriter.WriteTo(writer);
        CellBlockRecord block = new CellBlockRecord();
        ushort textLength = 0;
        // Null and empty text both give length 0, so no text packet follows.
        if (A_1.GetText() != null && A_1.GetText() != "")
            textLength = (ushort)A_1.GetText().Length;
        int count = A_1.GetCount();
        entries = block.CollectCellEntries(A_0, A_1, count, (ushort)textLength);
        block.WriteTo(writer);
        if (textLength != 0)
        {
            ValuePacket packet = new ValuePacket();
            // The encoded text and then the entries from CollectCellEntries are each flushed by
            // their own WriteTo call.
            packet.WriteEncodedString(A_1.GetText(), this.writer);
            packet.WriteTo(writer);
            packet.WriteEntries(entries);
            packet.WriteTo(writer);
        }
    }

    #endregion
}
