/*
 * Reads and writes a fixed 6-byte chart record made of three 16-bit words: an index, a gap width
 * and a flags word whose low four bits are also kept as four separate booleans. ParseStructure
 * reads the words in order and then reads the four bits from the flags word into the booleans.
 * InfillInternalData writes the words back the same way and then overwrites those four bits from
 * the booleans, so the booleans, not Flags, decide the written bits.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.ChartBar)]
internal class ChartBarGroupRecord : BiffRecordRaw, IChartAreaOptions, IRecordStorage
{
    private const int RecordSize = 6;
    [FieldLayout(0, 2)]
    private ushort index;
    [FieldLayout(2, 2)]
    private ushort gapWidth = 150;
    [FieldLayout(4, 2)]
    private ushort flags;
    [FieldLayout(4, 0, TFieldType.Bit)]
    private bool showValues;
    [FieldLayout(4, 1, TFieldType.Bit)]
    private bool showCategoryName;
    [FieldLayout(4, 2, TFieldType.Bit)]
    private bool showSeries;
    [FieldLayout(4, 3, TFieldType.Bit)]
    private bool showLegendKey;

    /// <summary>
    /// The stored word is read as a signed 16-bit value and negated: a stored 0xFFFE reads as short
    /// -2, so Index is 2, and a stored 0 gives 0.
    /// </summary>
    public int Index
    {
        get
        {
            return -((short) this.index);
        }
        set
        {
            if (value != this.Index)
            {
                // Stores the negated value truncated to 16 bits: setting 3 stores 65533 (0xFFFD),
                // which Index reads back as 3.
                this.index = (ushort) -value;
            }
        }
    }

    public ushort GapWidth
    {
        get
        {
            return this.gapWidth;
        }
        set
        {
            if (value != this.gapWidth)
            {
                this.gapWidth = value;
            }
        }
    }

    public ushort Flags
    {
        get
        {
            return this.flags;
        }
    }

    public bool ShowValues
    {
        get
        {
            return this.showValues;
        }
        set
        {
            this.showValues = value;
        }
    }

    public bool ShowCategoryName
    {
        get
        {
            return this.showCategoryName;
        }
        set
        {
            this.showCategoryName = value;
        }
    }

    public bool ShowSeries
    {
        get
        {
            return this.showSeries;
        }
        set
        {
            this.showSeries = value;
        }
    }

    public bool ShowLegendKey
    {
        get
        {
            return this.showLegendKey;
        }
        set
        {
            this.showLegendKey = value;
        }
    }

    public ChartBarGroupRecord()
    {
    }

    public ChartBarGroupRecord(Stream stream, out int itemSize)
      : base(stream, out itemSize)
    {
    }

    public ChartBarGroupRecord(int recordLength)
      : base(recordLength)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        this.index = provider.ReadUInt16(offset);
        offset += 2;
        this.gapWidth = provider.ReadUInt16(offset);
        offset += 2;
        this.flags = provider.ReadUInt16(offset);
        // Offset now points at the flags word (byte 4), so all four bits come from that one word.
        this.showValues = provider.ReadBit(offset, 0);
        this.showCategoryName = provider.ReadBit(offset, 1);
        this.showSeries = provider.ReadBit(offset, 2);
        this.showLegendKey = provider.ReadBit(offset, 3);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // Clears every bit above bit 3 before writing: flags 0x0013 becomes 0x0003, and then
        // WriteBit sets bits 0 to 3 again from the booleans.
        this.flags = (ushort) (this.flags & 15);
        this.m_iLength = this.GetStoreSize(version);
        provider.WriteUInt16(offset, this.index);
        offset += 2;
        provider.WriteUInt16(offset, this.gapWidth);
        offset += 2;
        provider.WriteUInt16(offset, this.flags);
        provider.WriteBit(offset, this.showValues, 0);
        provider.WriteBit(offset, this.showCategoryName, 1);
        provider.WriteBit(offset, this.showSeries, 2);
        provider.WriteBit(offset, this.showLegendKey, 3);
    }

    /// <summary>
    /// The size is always 6 bytes, whatever the version.
    /// </summary>
    public override int GetStoreSize(ExcelVersion version)
    {
        return 6;
    }
}
