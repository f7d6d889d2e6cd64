/*
 * Holds the series and category range record for a chart: four 16-bit words at offsets 0, 2, 4 and
 * 6. Three flag bits share the last word with CategoryEnd. ParseStructure and InfillInternalData
 * walk the words in the same order and advance the offset by two each time. The flags are read and
 * written at that last offset without a further step. A new instance starts with every bound at 1
 * and only auto-scaling on.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ChartCatserRange)]
[CLSCompliant(false)]
internal class ChartSeriesRecord : BiffRecordRaw, IChartSeriesRecord, IRecordStorage
{
    /// <summary>
    /// Inclusive bounds enforced by the CategoryStart and SeriesEnd setters: 1 and 31999 are
    /// accepted, 0 or 32000 throw.
    /// </summary>
    private const int MinValue = 1;
    private const int MaxValue = 31999;
    private const int DefaultRecordSize = 8;

    [FieldLayout(0, 2)]
    private ushort m_usSeriesStart = 1;
    [FieldLayout(2, 2)]
    private ushort m_usCategoryStart = 1;
    [FieldLayout(4, 2)]
    private ushort m_usSeriesEnd = 1;
    [FieldLayout(6, 2)]
    private ushort m_usCategoryEnd = 1;
    /// <summary>
    /// Bits 0 to 2 of the word at offset 6 are the flags, so they overlap the low bits of
    /// m_usCategoryEnd.
    /// </summary>
    [FieldLayout(6, 0, TFieldType.Bit)]
    private bool m_bAutoScale = true;
    [FieldLayout(6, 1, TFieldType.Bit)]
    private bool m_bMaxCross;
    [FieldLayout(6, 2, TFieldType.Bit)]
    private bool m_bShowValues;

    public ChartSeriesRecord()
    {
    }

    public ChartSeriesRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public ChartSeriesRecord(int iReserve)
        : base(iReserve)
    {
    }

    /// <summary>
    /// Unlike CategoryStart and SeriesEnd, this setter takes any ushort without a range check.
    /// </summary>
    public ushort SeriesStart
    {
        get
        {
            return m_usSeriesStart;
        }
        set
        {
            if (value != m_usSeriesStart)
            {
                m_usSeriesStart = value;
            }
        }
    }

    public ushort CategoryStart
    {
        get
        {
            return m_usCategoryStart;
        }
        set
        {
            // Checked before the equality test, so even re-assigning the current value must be in
            // range.
            if (value < MinValue || value > MaxValue)
            {
                throw new ArgumentOutOfRangeException("", "");
            }
            if (value != m_usCategoryStart)
            {
                m_usCategoryStart = value;
            }
        }
    }

    public ushort SeriesEnd
    {
        get
        {
            return m_usSeriesEnd;
        }
        set
        {
            if (value < MinValue || value > MaxValue)
            {
                throw new ArgumentOutOfRangeException("", "");
            }
            if (value != m_usSeriesEnd)
            {
                m_usSeriesEnd = value;
            }
        }
    }

    /// <summary>
    /// No setter; the value comes only from the field default or from parsing.
    /// </summary>
    public ushort CategoryEnd
    {
        get
        {
            return m_usCategoryEnd;
        }
    }

    public bool IsAutoScale
    {
        get
        {
            return m_bAutoScale;
        }
        set
        {
            m_bAutoScale = value;
        }
    }

    public bool IsMaxCross
    {
        get
        {
            return m_bMaxCross;
        }
        set
        {
            m_bMaxCross = value;
        }
    }

    public bool ShowValues
    {
        get
        {
            return m_bShowValues;
        }
        set
        {
            m_bShowValues = value;
        }
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_usSeriesStart = provider.ReadUInt16(offset);
        offset += 2;
        m_usCategoryStart = provider.ReadUInt16(offset);
        offset += 2;
        m_usSeriesEnd = provider.ReadUInt16(offset);
        offset += 2;
        // The offset is not advanced after the last word, so the flag bits below come from the
        // same word as CategoryEnd.
        m_usCategoryEnd = provider.ReadUInt16(offset);
        m_bAutoScale = provider.ReadBit(offset, 0);
        m_bMaxCross = provider.ReadBit(offset, 1);
        m_bShowValues = provider.ReadBit(offset, 2);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // The length is taken from GetStoreSize, so the eight-byte size has a single source.
        m_iLength = GetStoreSize(version);
        provider.WriteUInt16(offset, m_usSeriesStart);
        offset += 2;
        provider.WriteUInt16(offset, m_usCategoryStart);
        offset += 2;
        provider.WriteUInt16(offset, m_usSeriesEnd);
        offset += 2;
        // CategoryEnd is written whole first. The bit writes that follow then set bits 0 to 2 of
        // that same word from the three flags.
        provider.WriteUInt16(offset, m_usCategoryEnd);
        provider.WriteBit(offset, m_bAutoScale, 0);
        provider.WriteBit(offset, m_bMaxCross, 1);
        provider.WriteBit(offset, m_bShowValues, 2);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return DefaultRecordSize;
    }
}
