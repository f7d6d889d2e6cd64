// Written from its callers (for the pivot view CellRangeScanner and PivotCache2, whose readers and
// writers keep their raw follow-up records in it): the list of record blocks (record data after the 4-byte header) that
// WorkbookRecordParser adds, CellRangeScanner.ApplyDateFilterToField writes back and the copy constructors copy. The class that stood under
// this name in SpreadsheetFactory.cs (a cell table on the SpreadsheetFactory, out) is not what these callers mean;
// its owner hooks AddTextCell/AddNumericCell, IsVisible/SetVisible and Load are in another CellRecordList partial; evk is PacketWriter2.WriteRawPacket.
using System.Collections.Generic;

internal partial class CellRecordList
{
    private readonly List<byte[]> m_blocks = new List<byte[]>();

    internal int Count
    {
        get { return m_blocks.Count; }
    }

    internal void Add(byte[] block)
    {
        m_blocks.Add(block);
    }

    internal byte[] GetBytes(int index)
    {
        return m_blocks[index];
    }

    internal void CopyFrom(CellRecordList source)
    {
        m_visible = source.m_visible;
        m_blocks.Clear();
        for (int i = 0; i < source.m_blocks.Count; i++)
        {
            m_blocks.Add((byte[])source.m_blocks[i].Clone());
        }
    }
}
