/*
 * Stores a 2-byte chart-area record: one options word whose bits 0, 1 and 2 are also held as three
 * booleans. ParseStructure reads the word and then each bit. InfillInternalData masks the word to
 * those three bits and writes it back with the booleans laid over it. The explicit IChartAreaFlags
 * members reach the same booleans through HasBorder and HasFill.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartArea)]
internal class ChartAreaRecord : BiffRecordRaw, IChartAreaFlags, IRecordStorage
{
    #region Consts
    private const int DEF_SIZE = 2;
    #endregion

    #region Fields
    [FieldLayout(0x00, 2)]
    private ushort _options;
    [FieldLayout(0x00, 0, TFieldType.Bit)]
    private bool _autoEaw;
    [FieldLayout(0x00, 1, TFieldType.Bit)]
    private bool _autoPlotArea;
    [FieldLayout(0x00, 2, TFieldType.Bit)]
    private bool _excludePlotArea;
    #endregion

    #region Properties
    /// <summary>
    /// Returns the word as parsed, or as masked by the last write; the boolean setters do not
    /// update it.
    /// </summary>
    public ushort Flags
    {
        get
        {
            return _options;
        }
    }

    public bool HasBorder
    {
        get
        {
            return _autoEaw;
        }
        set
        {
            _autoEaw = value;
        }
    }

    public bool HasFill
    {
        get
        {
            return _autoPlotArea;
        }
        set
        {
            _autoPlotArea = value;
        }
    }

    public bool IsAutomatic
    {
        get
        {
            return _excludePlotArea;
        }
        set
        {
            _excludePlotArea = value;
        }
    }

    /// <summary>
    /// Explicit interface member that forwards to HasBorder, which is bit 0.
    /// </summary>
    bool IChartAreaFlags.AutoEaw
    {
        get
        {
            return HasBorder;
        }
        set
        {
            HasBorder = value;
        }
    }

    /// <summary>
    /// Forwards to HasFill, so this interface flag and HasFill are both bit 1 of the same word.
    /// </summary>
    bool IChartAreaFlags.IsReadOnly
    {
        get
        {
            return HasFill;
        }
        set
        {
            HasFill = value;
        }
    }
    #endregion

    #region Consructors
    public ChartAreaRecord()
    {
    }
    public ChartAreaRecord(System.IO.Stream iStream, out int iSize)
        : base(iStream, out iSize)
    {
    }
    public ChartAreaRecord(int iLength)
        : base(iLength)
    {
    }
    #endregion

    #region Methods

    public override void ParseStructure(DataProvider iStream, int iOffset, int iSize, ExcelVersion iVersion)
    {
        _options = iStream.ReadUInt16(iOffset);
        _autoEaw = iStream.ReadBit(iOffset, 0);
        _autoPlotArea = iStream.ReadBit(iOffset, 1);
        _excludePlotArea = iStream.ReadBit(iOffset, 2);
    }

    public override void InfillInternalData(DataProvider iStream, int iOffset, ExcelVersion iVersion)
    {
        // Keeps only bits 0-2, e.g. 0x00FF becomes 0x0007, before the three boolean bits are
        // written over them.
        _options &= 0x0007;
        iStream.WriteUInt16(iOffset, _options);
        iStream.WriteBit(iOffset, _autoEaw, 0);
        iStream.WriteBit(iOffset, _autoPlotArea, 1);
        iStream.WriteBit(iOffset, _excludePlotArea, 2);

        // The record length stays at 2 bytes whatever the options value is.
        m_iLength = DEF_SIZE;
    }

    public override int GetStoreSize12(ExcelVersion iVersion)
    {
        return DEF_SIZE;
    }

    #endregion
}
