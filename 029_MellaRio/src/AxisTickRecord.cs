using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Charts;

/// <summary>
/// A record that specifies the tick marks and tick labels of an axis.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartTick)]
internal class AxisTickRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants
    /// <summary>
    /// Mask of the rotation bits in the options field.
    /// </summary>
    public const ushort RotationMask = 28;

    /// <summary>
    /// Format version of this record.
    /// </summary>
    public const ushort FormatVersion = 2;

    /// <summary>
    /// Stream size.
    /// </summary>
    public const int DefaultStoreSize = 30;

    private const int Max_Rotation = 90;
    private const int Max_Interval = 16;
    #endregion

    #region Fields
    [FieldLayout(0, 1)]
    private byte major = 2;
    [FieldLayout(1, 1)]
    private byte minor;
    [FieldLayout(2, 1)]
    private byte label = 3;
    [FieldLayout(3, 1)]
    private byte background = 1;
    [FieldLayout(4, 4)]
    private uint _ticColor;
    [FieldLayout(24, 2)]
    private ushort _options;
    [FieldLayout(24, 0, TFieldType.Bit)]
    private bool _autocolor = true;
    [FieldLayout(24, 1, TFieldType.Bit)]
    private bool _autotextcolor = true;
    [FieldLayout(24, 5, TFieldType.Bit)]
    private bool _autozeropos = true;
    [FieldLayout(25, 6, TFieldType.Bit)]
    private bool _show_vert_lbl;
    [FieldLayout(25, 7, TFieldType.Bit)]
    private bool _backmode;
    [FieldLayout(26, 2)]
    private ushort _fontColor;
    [FieldLayout(28, 2, true)]
    private short _rotation;
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the type of major tick mark for the axis on a chart.
    /// </summary>
    public TickMarkType MajorTickMark
    {
        get { return (TickMarkType) major; }
        set { major = (byte)value; }
    }

    /// <summary>
    /// Gets or sets the minor type of tick mark for this axis.
    /// </summary>
    public TickMarkType MinorTickMark
    {
        get { return (TickMarkType) minor; }
        set { minor = (byte)value; }
    }

    /// <summary>
    /// Where the tick labels are to be placed.
    /// </summary>
    public TickLabelPositionType TickLabelPosition
    {
        get { return (TickLabelPositionType) label; }
        set { label = (byte)value; }
    }

    /// <summary>
    /// Background mode of the tick labels.
    /// </summary>
    public ChartBackgroundMode BackgroundMode
    {
        get { return (ChartBackgroundMode) background; }
        set { background = (byte)value; }
    }

    /// <summary>
    /// Color of the tick.
    /// </summary>
    public uint Color
    {
        get { return _ticColor; }
        set { _ticColor = value; }
    }

    /// <summary>
    /// The orientation of the tick labels.
    /// </summary>
    public TRotation TextRotation
    {
        get
        {
            return (TRotation)(((ushort)(_options & 0x1C)) >> 2);
        }
        set
        {
            _options = ((ushort)(_options & 0xFFE3 | ((ushort)value << 2)));
        }
    }

    /// <summary>
    /// Flags field specifying additional options and attributes.
    /// </summary>
    public ushort LayoutFlags
    {
        get { return _options; }
    }

    /// <summary>
    /// Flag stored in bit 0 of the options field.
    /// </summary>
    public bool IsAutoText
    {
        get { return _autocolor; }
        set { _autocolor = value; }
    }

    /// <summary>
    /// Flag stored in bit 1 of the options field.
    /// </summary>
    public bool IsAutoScale
    {
        get { return _autotextcolor; }
        set { _autotextcolor = value; }
    }
    
    /// <summary>
    /// Flag stored in bit 5 of the options field.
    /// </summary>
    public bool ShowAxisLine
    {
        get { return _autozeropos; }
        set { _autozeropos = value; }
    }

    /// <summary>
    /// Flag stored in bit 14 of the options field.
    /// </summary>
    public bool HasShadow
    {
        get { return _show_vert_lbl; }
        set { _show_vert_lbl = value; }
    }

    /// <summary>
    /// Flag stored in bit 15 of the options field.
    /// </summary>
    public bool ShowMinorGrid
    {
        get { return _backmode; }
        set { _backmode = value; }
    }

    /// <summary>
    /// Label flags value.
    /// </summary>
    public ushort LabelFlags
    {
        get { return _fontColor; }
        set { _fontColor = value; }
    }

    /// <summary>
    /// Rotation angle.
    /// </summary>
    public short RotationAngle
    {
        get { return ((_rotation > Max_Rotation) ? (short)(Max_Rotation - _rotation) : _rotation); }
        set
        {
            if (value < -Max_Rotation || value > Max_Rotation)
                throw new ArgumentOutOfRangeException("Angle", "Angle parameter should be between -90 and 90 degreese.");

            if (value < 0)
                _rotation = (short)(Max_Rotation - value);
            else
                _rotation = value;
        }
    }

    /// <summary>
    /// Gets the record code.
    /// </summary>
    /// <returns>Record code.</returns>
    public override int RecordCode
    {
        get { return 0x1E; }
    }

    public override int MinimumRecordSize => ReadSize;
    /// <summary>
    /// Gets the size of the record data.
    /// </summary>
    /// <returns>The size of the record data.</returns>
    public int ReadSize
    {
        get { return DefaultStoreSize; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="AxisTickRecord"/> class.
    /// </summary>
    public AxisTickRecord() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="AxisTickRecord"/> class.
    /// </summary>
    /// <param name="arrData">The arr data.</param>
    public AxisTickRecord(Stream arrData, out int iRecordSize) : base(arrData, out iRecordSize) { }

    /// <summary>
    /// The record will occupy iSize bytes.
    /// </summary>
    /// <param name="iStreamPos">Stream position to put this record at.</param>
    public AxisTickRecord(int iStreamPos) : base(iStreamPos) {}
    #endregion

    #region Methods
    /// <summary>
    /// Parses record structure.
    /// </summary>
    /// <param name="arrData">Byte array to pull data from.</param>
    /// <param name="iOffset">Ofset to start pulling data from.</param>
    /// <param name="iLength">Length of the record.</param>
    /// <param name="version">Excel version.</param>
    public override void ParseStructure(DataProvider arrData, int iOffset, int iLength, ExcelVersion version)
    {
        major = arrData.ReadByte(iOffset);
        iOffset++;
        minor = arrData.ReadByte(iOffset);
        iOffset++;
        label = arrData.ReadByte(iOffset);
        iOffset++;
        background = arrData.ReadByte(iOffset);
        iOffset++;
        _ticColor = arrData.ReadUInt32(iOffset); iOffset += 4;
        for (int i = 0; i < 16; ++i)
        {
            arrData.WriteByte(iOffset, 0); ++iOffset;
        }
        _options = arrData.ReadUInt16(iOffset);
        _autocolor = (arrData.ReadBit(iOffset, 0));
        _autotextcolor = (arrData.ReadBit(iOffset, 1));
        _autozeropos = (arrData.ReadBit(iOffset, 5));
        iOffset++;
        _show_vert_lbl = arrData.ReadBit(iOffset, 6);
        _backmode = arrData.ReadBit(iOffset, 7);
        iOffset++;
        _fontColor = arrData.ReadUInt16(iOffset);iOffset += 2;
        _rotation = arrData.ReadInt16(iOffset);iOffset += 2;
    }

    /// <summary>
    /// Fills the internal record data structures.
    /// </summary>
    /// <param name="arrData">Record's internal data array.</param>
    /// <param name="iOffset">Current position in the internal data array.</param>
    /// <param name="version">Excel version.</param>
    public override void InfillInternalData(DataProvider arrData, int iOffset, ExcelVersion version)
    {
        m_iLength = GetStoreSize(version);
        arrData.WriteByte(iOffset, major);
        iOffset++;
        arrData.WriteByte(iOffset, minor);
        iOffset++;
        arrData.WriteByte(iOffset, label);
        iOffset++;
        arrData.WriteByte(iOffset, background); ++iOffset;
        arrData.WriteUInt32(iOffset, _ticColor); iOffset += 4;
        iOffset += 16;
        arrData.WriteUInt16(iOffset, _options);
        arrData.WriteBit(iOffset, _autocolor, 0);
        arrData.WriteBit(iOffset, _autotextcolor,  1);
        arrData.WriteBit(iOffset, _autozeropos, 5);
        iOffset++;
        arrData.WriteBit(iOffset, _show_vert_lbl, 6);
        arrData.WriteBit(iOffset, _backmode, 7);
        iOffset++;
        arrData.WriteUInt16(iOffset, _fontColor); iOffset += 2;
        arrData.WriteInt16(iOffset, _rotation); iOffset += 2;        
    }

    /// <summary>
    /// Get the size for the store for specific Excel Version
    /// </summary>
    /// <param name="version">The version</param>
    /// <returns>The size</returns>
    public override int GetStoreSize(ExcelVersion version)
    {
        return DefaultStoreSize;
    }
    #endregion
}
