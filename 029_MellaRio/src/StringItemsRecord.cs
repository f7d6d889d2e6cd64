/*
 * Record with left and top positions, flags, a title and a list of index/value pairs of 16-bit
 * words. AfterDataLoaded decodes these from the raw data, and InfillInternalData rebuilds the data
 * from them. The fixed fields sit at offsets 0, 2 and 4, the title starts at 6, and a 16-bit count
 * and four bytes per item follow it. The title also serves as the record's name.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.RString)]
[CLSCompliant(false)]
internal class StringItemsRecord : RawDataRecord, BiffRecord3, INamedRecord
{
    internal struct ItemEntry
    {
        public ushort Index;
        public ushort Value;
    }

    private int m_left;
    private int m_top;
    private ushort m_flags;
    private string m_title;
    private ushort m_itemCount;
    private ItemEntry[] m_items;

    public StringItemsRecord()
    {
    }

    public StringItemsRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public StringItemsRecord(int iReserve) : base(iReserve)
    {
    }

    public int Left
    {
        get { return m_left; }
        set { m_left = value; }
    }

    public int Top
    {
        get { return m_top; }
        set { m_top = value; }
    }

    public ushort Flags
    {
        get { return m_flags; }
        set { m_flags = value; }
    }

    public string Title
    {
        get { return m_title; }
        set { m_title = value; }
    }

    public ItemEntry[] Items
    {
        get { return m_items; }
        set
        {
            m_items = value;
            // The count follows the array so the writer loops over exactly its entries; lengths
            // above 65535 lose their high bits in the cast.
            m_itemCount = (value != null) ? (ushort)value.Length : (ushort)0;
        }
    }

    public override int MinimumRecordSize => DataSize;
    public int DataSize
    {
        get { return 8; }
    }

    string INamedRecord.Name
    {
        get { return Title; }
    }

    public override void AfterDataLoaded()
    {
        m_left = ReadUInt16(0);
        m_top = ReadUInt16(2);
        m_flags = ReadUInt16(4);
        int offset = 6;
        // The title has a variable length, so offset is passed by reference and everything after
        // it is read from where the string ended.
        m_title = ReadCompactString(ref offset);
        m_itemCount = ReadUInt16(offset);
        offset += 2;
        m_items = new ItemEntry[m_itemCount];
        for (int i = 0; i < m_itemCount; i++)
        {
            m_items[i].Index = ReadUInt16(offset);
            m_items[i].Value = ReadUInt16(offset + 2);
            // Each entry takes four bytes, e.g. if the title ends at 10, the count is at 10,
            // entries start at 12 and the second entry at 16.
            offset += 4;
        }
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        AutoGrowData = true;
        WriteUInt16(0, (ushort)m_left);
        WriteUInt16(2, (ushort)m_top);
        WriteUInt16(4, m_flags);
        // m_iLength restarts at 6 and is advanced by each write, so it ends as the total number of
        // bytes written.
        m_iLength = 6;
        WriteUInt16LengthStringWithFlag(ref m_iLength, m_title);
        WriteUInt16(m_iLength, m_itemCount);
        m_iLength += 2;
        for (int i = 0; i < m_itemCount; i++)
        {
            WriteUInt16(m_iLength, m_items[i].Index);
            WriteUInt16(m_iLength + 2, m_items[i].Value);
            m_iLength += 4;
        }
    }
}
