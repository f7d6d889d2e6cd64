/*
 * Holds the chart-area option record: one 16-bit word whose low three bits are the locked, default
 * and filled flags. ParseStructure fills the raw word and the three booleans from the same offset.
 * InfillInternalData writes them back and sets the stored length. The booleans are what callers
 * edit, and on write they decide each bit, so the raw word only carries the bits they do not
 * cover.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ChartArea)]
[CLSCompliant(false)]
internal class ChartAreaRecord : BiffRecordRaw, IChartAreaSettings, IRecordStorage
{
    /// <summary>
    /// Two bytes: the whole record body is the single flags word.
    /// </summary>
    private const int DefaultRecordSize = 2;

    /// <summary>
    /// Raw copy of the flags word; the three booleans below map to its bits 0, 1 and 2.
    /// </summary>
    [FieldLayout(0, 2)]
    private ushort m_usFlags;
    [FieldLayout(0, 0, TFieldType.Bit)]
    private bool m_bLocked;
    [FieldLayout(0, 1, TFieldType.Bit)]
    private bool m_bDefault;
    [FieldLayout(0, 2, TFieldType.Bit)]
    private bool m_bFilled;

    public ChartAreaRecord()
    {
    }

    public ChartAreaRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public ChartAreaRecord(int iReserve)
        : base(iReserve)
    {
    }

    /// <summary>
    /// Read-only, so it changes only through parsing or the masking done on write.
    /// </summary>
    public ushort Flags
    {
        get
        {
            return m_usFlags;
        }
    }

    public bool IsLocked
    {
        get
        {
            return m_bLocked;
        }
        set
        {
            m_bLocked = value;
        }
    }

    public bool IsDefault
    {
        get
        {
            return m_bDefault;
        }
        set
        {
            m_bDefault = value;
        }
    }

    public bool IsFilled
    {
        get
        {
            return m_bFilled;
        }
        set
        {
            m_bFilled = value;
        }
    }

    /// <summary>
    /// The interface members forward to the public properties, so both views share one set of
    /// fields.
    /// </summary>
    bool IChartAreaSettings.IsDefault
    {
        get
        {
            return IsDefault;
        }
        set
        {
            IsDefault = value;
        }
    }

    bool IChartAreaSettings.IsLocked
    {
        get
        {
            return IsLocked;
        }
        set
        {
            IsLocked = value;
        }
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // The word and its bits are read from the same offset; for a stored 0x0005, IsLocked and
        // IsFilled come out true and IsDefault false.
        m_usFlags = provider.ReadUInt16(offset);
        m_bLocked = provider.ReadBit(offset, 0);
        m_bDefault = provider.ReadBit(offset, 1);
        m_bFilled = provider.ReadBit(offset, 2);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // Keeps only bits 0 to 2, e.g. 0x000D becomes 0x0005. The field is changed in place, so
        // Flags reports the masked value afterwards.
        m_usFlags &= 7;
        provider.WriteUInt16(offset, m_usFlags);
        // Each bit is then set from its boolean, so edits made through the properties override
        // what the masked word held.
        provider.WriteBit(offset, m_bLocked, 0);
        provider.WriteBit(offset, m_bDefault, 1);
        provider.WriteBit(offset, m_bFilled, 2);
        // Records the fixed body length so it matches GetStoreSize5.
        m_iLength = DefaultRecordSize;
    }

    public override int GetStoreSize5(ExcelVersion version)
    {
        return DefaultRecordSize;
    }
}
