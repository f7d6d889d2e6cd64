/*
 * Reads and writes a fixed 20-byte chart record. The record holds four 32-bit integers at offsets
 * 0, 4, 8 and 12, an options word at 16 whose bit 0 is also kept as a boolean, and a second 16-bit
 * word at 18. ParseStructure fills the fields from a DataProvider, the properties expose them, and
 * InfillInternalData writes them back at the same offsets. Every size member reports 20.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartChartFormat)]
internal class ChartChartFormatRecord : BiffRecordRaw, IRecordStorage
{
    #region Consts
    /// <summary>
    /// Sum of the field widths, 4 x 4 + 2 + 2 = 20 bytes; it is returned as the minimum, maximum
    /// and stored size.
    /// </summary>
    private const int DEF_SIZE = 20;
    #endregion

    #region Fieds
    [FieldLayout(0x00, 4, true)]
    private int _horAlign;
    [FieldLayout(0x04, 4, true)]
    private int _vertAlign;
    [FieldLayout(0x08, 4, true)]
    private int _backMode;
    [FieldLayout(0x0C, 4, true)]
    private int _color;
    [FieldLayout(0x10, 2)]
    private ushort _options1;
    /// <summary>
    /// Shares offset 0x10 with _options1 and mirrors bit 0 of that word rather than taking bytes of
    /// its own.
    /// </summary>
    [FieldLayout(0x10, 0, TFieldType.Bit)]
    private bool _reserved;
    [FieldLayout(0x12, 2)]
    private ushort _options2;
    #endregion

    #region Constructors
    public ChartChartFormatRecord()
    {
    }
    public ChartChartFormatRecord(System.IO.Stream iStream, out int iSize)
        : base(iStream, out iSize)
    {
    }
    public ChartChartFormatRecord(int iLength)
        : base(iLength)
    {
    }
    #endregion

    #region Properties
    public int XOffset
    {
        get { return _horAlign; }
    }
    public int YOffset
    {
        get { return _vertAlign; }
    }
    public int Width
    {
        get { return _backMode; }
    }
    public int Height
    {
        get { return _color; }
    }
    public ushort Options
    {
        get { return _options1; }
    }
    public bool IsVisible
    {
        get { return _reserved; }
        set { _reserved = value; }
    }
    public ushort ReservedValue
    {
        get { return _options2; }
        set
        {
            if (value != _options2)
            {
                _options2 = value;
            }
        }
    }
    #endregion

    #region Methods (5)

    // Public Methods (5)

    public override int MaximumRecordSize => GetMaximumSize();
    public int GetMaximumSize()
    {
        return DEF_SIZE;
    }

    public override int MinimumRecordSize => GetMinimumSize();
    public int GetMinimumSize()
    {
        return DEF_SIZE;
    }

    public override void ParseStructure(DataProvider iStream, int iOffset, int iSize, ExcelVersion iVersion)
    {
        _horAlign = iStream.ReadInt32(iOffset);
        iOffset += 4;
        _vertAlign = iStream.ReadInt32(iOffset);
        iOffset += 4;
        _backMode = iStream.ReadInt32(iOffset);
        iOffset += 4;
        _color = iStream.ReadInt32(iOffset);
        iOffset += 4;
        _options1 = iStream.ReadUInt16(iOffset);
        // Reads at the same offset as the previous line without advancing, because this flag is
        // bit 0 of the word just read.
        _reserved = iStream.ReadBit(iOffset, 0);
        iOffset += 2;
        _options2 = iStream.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider iStream, int iOffset, ExcelVersion iVersion)
    {
        // Resets the four 32-bit fields, so the first 16 bytes written are zero whatever was
        // parsed. It also masks the options word to bit 0, e.g. 0x0005 becomes 0x0001.
        _horAlign = _vertAlign = _backMode = _color = 0;
        _options1 &= 0x0001;

        m_iLength = GetStoreSize(iVersion);

        iStream.WriteInt32(iOffset, _horAlign);
        iOffset += 4;
        iStream.WriteInt32(iOffset, _vertAlign);
        iOffset += 4;
        iStream.WriteInt32(iOffset, _backMode);
        iOffset += 4;
        iStream.WriteInt32(iOffset, _color);
        iOffset += 4;
        iStream.WriteUInt16(iOffset, _options1);
        // Writes _reserved into bit 0 of the word just written, so that bit follows the boolean
        // rather than the masked word.
        iStream.WriteBit(iOffset, _reserved, 0);
        iOffset += 2;
        iStream.WriteUInt16(iOffset, _options2);
    }

    public override int GetStoreSize(ExcelVersion iVersion)
    {
        return DEF_SIZE;
    }
    #endregion

    #region Internal Methods
    /// <summary>
    /// Compares only the first options word and its bit-0 flag; the four integers and _options2
    /// play no part.
    /// </summary>
    internal bool HasSameOptions(ChartChartFormatRecord chartText)
    {
        return _options1 == chartText._options1 && _reserved == chartText._reserved;
    } 
    #endregion
}
