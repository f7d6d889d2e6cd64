using System;
using System.IO;

// Written from its callers (PstWriter.Write*Table, TnefWriter.ReadTableDefinition and its row
// updates): the header of a pst table context (TCINFO): bType 0x7C, the column count, the four
// group end offsets of a row (8-, 4-, 2-/1-byte values, then the cell-existence bits: [3] is the
// row size), the heap id of the row index (hidRowIndex), the reference to the row data (hnidRows),
// the deprecated hidIndex, then 8 bytes per column (TCOLDESC). TnefWriter's layout comment: byte 1,
// two 4-byte values at 10 and 14, four 2-byte sizes at 2..9, then column entries from byte 22.
internal class TableDefinition
{
    private const byte TableSignature = 0x7C;
    private readonly ushort[] groupOffsets = new ushort[4];
    private readonly ChildNodeEntry[] columns;
    private uint rowIndex;
    private uint rows;

    public TableDefinition(byte columnCount, uint rowIndex, uint rows)
    {
        this.columns = new ChildNodeEntry[columnCount];
        this.rowIndex = rowIndex;
        this.rows = rows;
    }

    public ushort[] GroupOffsets()
    {
        return groupOffsets;
    }

    public ChildNodeEntry[] Columns()
    {
        return columns;
    }

    public int ColumnCount()
    {
        return columns.Length;
    }

    // The heap id of the row index (a BTH of row id -> row number).
    public PropertyTag RowIndex()
    {
        return new PropertyTag(rowIndex);
    }

    // Where the rows are: a heap id in this node or a subnode (node type != 0).
    public KeyResult Rows()
    {
        return new KeyResult(rows);
    }

    public void Rows(uint value)
    {
        rows = value;
    }

    public byte[] ToBytes()
    {
        var stream = new MemoryStream(22 + 8 * columns.Length);
        var writer = new BinaryWriter(stream);
        writer.Write(TableSignature);
        writer.Write((byte)columns.Length);
        foreach (ushort offset in groupOffsets)
        {
            writer.Write(offset);
        }
        writer.Write(rowIndex);
        writer.Write(rows);
        writer.Write(0u);
        foreach (ChildNodeEntry column in columns)
        {
            writer.Write(column.Tag());
            writer.Write(column.nin());
            writer.Write(column.nim());
            writer.Write(column.nil());
        }
        writer.Flush();
        return stream.ToArray();
    }
}
