/*
 * Holds the fixed 32-byte chart text record. ParseStructure reads it field by field,
 * InfillInternalData writes the same layout back, and typed properties sit over the raw fields in
 * between. Bytes 24 and 25 are kept twice: once as the packed m_flags word and once as separate
 * booleans. Parsing fills both copies, while writing lays down m_flags first and then overwrites
 * the flag bits from the booleans. Rotation and LabelPosition take bit ranges out of m_flags and
 * m_positionCode, and Angle converts between a signed angle and the stored code.
 */
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Charts;

[RecordType(TBIFFRecord.ChartText)]
[System.CLSCompliant(false)]
internal class ChartTextRecord : BiffRecordRaw
{
    #region Const
    /// <summary>
    /// These two constants have the same values as the literal mask 0x0700 and shift 8 used by
    /// Rotation, which covers bits 8-10 of m_flags and values 0-7.
    /// </summary>
    public const int RotationMask = 0x0700;
    public const int RotationShift = 0x08;
    /// <summary>
    /// LabelPosition keeps only the low four bits of m_positionCode, so values run from 0 to 15.
    /// </summary>
    public const int LabelPositionMask = 0x0F;
    public const int BaseOffset = 0x00;
    /// <summary>
    /// 0x20 is 32, the same fixed length returned by RecordLength and DataLength and stored in
    /// m_iLength after writing.
    /// </summary>
    public const int RecordSize = 0x20;
    #endregion

    #region RecordInternalData
    /// <summary>
    /// FieldLayout offsets are byte offsets into the record data and match where ParseStructure
    /// reads and InfillInternalData writes: left at 4, top at 8, width at 12, height at 16 and
    /// reserved at 20.
    /// </summary>
    [FieldLayout(0x04, 4)]
    private uint m_left;

    [FieldLayout(0x08, 4)]
    private uint m_top;

    [FieldLayout(0x0C, 4)]
    private uint m_width;

    [FieldLayout(0x10, 4)]
    private uint m_height;

    [FieldLayout(0x14, 4)]
    private uint m_reserved;

    /// <summary>
    /// This is the whole 16-bit word at offset 24, sharing its bytes with the booleans below. It is
    /// the only holder of bits no boolean covers, such as the rotation bits 8-10, which fall in
    /// byte 25 with the low byte first as in BIFF.
    /// </summary>
    [FieldLayout(0x18, 2)]
    private ushort m_flags;

    [FieldLayout(0x1A, 2)]
    private ushort m_fillColor;

    [FieldLayout(0x1C, 2)]
    private ushort m_positionCode;
    #endregion

    #region RecordBitsData
    /// <summary>
    /// For a new record, the alignments and background mode start at 1, and IsAutomatic, IsHidden,
    /// IsLocked and IsDefault start true. m_flags starts at 0, so these flag defaults reach the
    /// output only through the per-bit writes.
    /// </summary>
    [FieldLayout(0x00, 0x01)]
    private byte m_horizontalAlignment = 0x01;

    [FieldLayout(0x01, 0x01)]
    private byte m_verticalAlignment = 0x01;

    [FieldLayout(0x02, 0x02)]
    private ushort m_backgroundMode = 0x0001;

    [FieldLayout(0x18, 0, TFieldType.Bit)]
    private bool m_isAutomatic = true;

    [FieldLayout(0x18, 1, TFieldType.Bit)]
    private bool m_isBordered;

    [FieldLayout(0x18, 2, TFieldType.Bit)]
    private bool m_isRounded;

    [FieldLayout(0x18, 3, TFieldType.Bit)]
    private bool m_isAttached;

    [FieldLayout(0x18, 4, TFieldType.Bit)]
    private bool m_isHidden = true;

    [FieldLayout(0x18, 5, TFieldType.Bit)]
    private bool m_isLocked = true;

    [FieldLayout(0x18, 6, TFieldType.Bit)]
    private bool m_showValue;

    [FieldLayout(0x18, 7, TFieldType.Bit)]
    private bool m_isDefault = true;

    /// <summary>
    /// The byte-25 booleans use bits 3-6 only, so bits 0-2 and 7 of that byte are carried by
    /// m_flags alone.
    /// </summary>
    [FieldLayout(0x19, 3, TFieldType.Bit)]
    private bool m_showLegendKey;

    [FieldLayout(0x19, 4, TFieldType.Bit)]
    private bool m_showCategory;

    [FieldLayout(0x19, 5, TFieldType.Bit)]
    private bool m_showSeriesName;

    [FieldLayout(0x19, 6, TFieldType.Bit)]
    private bool m_showPercentage;
    #endregion

    #region OtherData
    /// <summary>
    /// This is the trailing signed word at offset 30, read by Angle. It is null only until parsed
    /// or set, and a null is written as 0.
    /// </summary>
    [FieldLayout(0x1E, 2, true)]
    private System.Nullable<short> m_optionalValue;
    #endregion

    public ChartTextRecord()
    {
    }

    public ChartTextRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public ChartTextRecord(int iReserve)
        : base(iReserve)
    {
    }

    #region Properties

    public ChartHorzAlignmentType HorizontalAlignment
    {
        get { return (ChartHorzAlignmentType)m_horizontalAlignment; }
        set { m_horizontalAlignment = (byte)value; }
    }

    public ChartVertAlignmentType VerticalAlignment
    {
        get { return (ChartVertAlignmentType)m_verticalAlignment; }
        set { m_verticalAlignment = (byte)value; }
    }

    public ChartBackgroundMode BackgroundMode
    {
        get { return (ChartBackgroundMode)m_backgroundMode; }
        set { m_backgroundMode = (ushort)value; }
    }

    public uint LeftPosition
    {
        get
        {
            return m_left;
        }
        set
        {
            m_left = value;
        }
    }
    public uint TopPosition
    {
        get
        {
            return m_top;
        }
        set
        {
            m_top = value;
        }
    }
    public uint Width
    {
        get
        {
            return m_width;
        }
        set
        {
            m_width = value;
        }
    }
    public uint Height
    {
        get
        {
            return m_height;
        }
        set
        {
            m_height = value;
        }
    }
    public uint ReservedValue
    {
        get
        {
            return m_reserved;
        }
        set
        {
            m_reserved = value;
        }
    }
    /// <summary>
    /// Returns m_flags as parsed, and only the Rotation setter changes it. The boolean setters
    /// change their own fields, which are merged in only when the record is written.
    /// </summary>
    public ushort PackedFlags
    {
        get
        {
            return m_flags;
        }
    }
    public ExcelColors FillColor
    {
        get
        {
            return (ExcelColors)m_fillColor;
        }
        set
        {
            m_fillColor = (ushort)value;
        }
    }

    public ushort PositionCode
    {
        get
        {
            return m_positionCode;
        }
        set
        {
            m_positionCode = value;
        }
    }
    public bool IsAutomatic
    {
        get
        {
            return m_isAutomatic;
        }
        set
        {
            m_isAutomatic = value;
        }
    }
    public bool IsBordered
    {
        get
        {
            return m_isBordered;
        }
        set
        {
            m_isBordered = value;
        }
    }
    public bool IsRounded
    {
        get
        {
            return m_isRounded;
        }
        set
        {
            m_isRounded = value;
        }
    }
    public bool IsAttached
    {
        get
        {
            return m_isAttached;
        }
        set
        {
            m_isAttached = value;
        }
    }
    public bool IsHidden
    {
        get
        {
            return m_isHidden;
        }
        set
        {
            m_isHidden = value;
        }
    }
    public bool IsLocked
    {
        get
        {
            return m_isLocked;
        }
        set
        {
            m_isLocked = value;
        }
    }
    public bool ShowValue
    {
        get
        {
            return m_showValue;
        }
        set
        {
            m_showValue = value;
        }
    }
    public bool IsDefault
    {
        get
        {
            return m_isDefault;
        }
        set
        {
            m_isDefault = value;
        }
    }
    public bool ShowLegendKey
    {
        get
        {
            return m_showLegendKey;
        }
        set
        {
            m_showLegendKey = value;
        }
    }
    public bool ShowCategory
    {
        get
        {
            return m_showCategory;
        }
        set
        {
            m_showCategory = value;
        }
    }
    public bool ShowSeriesName
    {
        get
        {
            return m_showSeriesName;
        }
        set
        {
            m_showSeriesName = value;
        }
    }
    public bool ShowPercentage
    {
        get
        {
            return m_showPercentage;
        }
        set
        {
            m_showPercentage = value;
        }
    }
    public TRotation Rotation
    {
        // Masks bits 8-10 and shifts them down by 8, so m_flags 0x0315 reads as rotation 3. The
        // setter shifts the value up by 8 and stores it under the same mask.
        get { return (TRotation)(BiffRecordRaw.GetBits(m_flags, (ushort)0x0700) >> 8); }
        set { BiffRecordRaw.SetBits(ref m_flags, (ushort)0x0700, (ushort)(((ushort)value) << 8)); }
    }

    public DataLabelPositionType LabelPosition
    {
        get
        {
            // Only the low four bits count, so a stored code of 0x0013 reads as position 3; the
            // setter stores under the same mask.
            return (DataLabelPositionType)BiffRecordRaw.GetBits(m_positionCode, (ushort)0x0F);
        }
        set
        {
            BiffRecordRaw.SetBits(ref m_positionCode, (ushort)0x0F, (ushort)value);
        }
    }

    public short Angle
    {
        get
        {
            // A missing value is treated as a stored code of 0.
            short rotation = m_optionalValue.HasValue ? m_optionalValue.GetValueOrDefault() : (short)0;
            // Stored codes 0-90 mean angles 0 to -90, and codes 91-180 mean 1 to 90, so 45 reads
            // as -45 and 135 as 45. Codes outside 0-180 are returned as stored.
            if (rotation >= 0 && rotation <= 90)
            {
                return (short)(0 - rotation);
            }
            else if (rotation > 90 && rotation <= 180)
            {
                return (short)(rotation - 90);
            }
            return rotation;
        }

        set
        {
            short rotation = value;
            // This is the inverse of the getter: -30 is stored as 30 and 30 as 120, and other
            // values are stored unchanged. Angles from -90 to 90 read back as set, while 100, for
            // example, is stored as 100 and reads back as 10.
            if (rotation >= -90 && rotation <= 0)
            {
                rotation = (short)(0 - rotation);
            }
            else if (rotation > 0 && rotation <= 90)
            {
                rotation = (short)(rotation + 90);
            }
            m_optionalValue = rotation;
        }
    }

    public short? OptionalValue
    {
        get { return m_optionalValue; }
        set { m_optionalValue = value; }
    }

    public override int RecordLength
    {
        // This is a fixed size that matches the 32 bytes parsed and written.
        get { return 32; }
    }

    public override int DataLength
    {
        get { return 32; }
    }
    #endregion

    /// <summary>
    /// Parses record from binary stream
    /// </summary>
    /// <param name="provider">Binary storage provider</param>
    /// <param name="position">Parsing start position</param>
    /// <param name="record_length">Length of record data</param>
    /// <param name="version">Version requested for parsing</param>
    public override void ParseStructure(DataProvider provider, int position,
        int record_length, ExcelVersion version)
    {
        // Reads a fixed 32 bytes from position in layout order; record_length and version are not
        // consulted.
        m_horizontalAlignment = provider.ReadByte(position);
        position += 1;

        m_verticalAlignment = provider.ReadByte(position);
        position += 1;

        m_backgroundMode = provider.ReadUInt16(position);
        position += 2;

        m_left = provider.ReadUInt32(position);
        position += 4;

        m_top = provider.ReadUInt32(position);
        position += 4;

        m_width = provider.ReadUInt32(position);
        position += 4;

        m_height = provider.ReadUInt32(position);
        position += 4;

        m_reserved = provider.ReadUInt32(position);
        position += 4;

        // The flag word is read without advancing, so the bit reads below see the same bytes and
        // the booleans agree with m_flags after parsing.
        m_flags = provider.ReadUInt16(position);

        m_isAutomatic = provider.ReadBit(position, 0);
        m_isBordered = provider.ReadBit(position, 1);
        m_isRounded = provider.ReadBit(position, 2);
        m_isAttached = provider.ReadBit(position, 3);
        m_isHidden = provider.ReadBit(position, 4);
        m_isLocked = provider.ReadBit(position, 5);
        m_showValue = provider.ReadBit(position, 6);
        m_isDefault = provider.ReadBit(position, 7);
        // Moves to byte 25 for the second group of flags; this step and the next together pass
        // over the two bytes of m_flags.
        position += 1;

        m_showLegendKey = provider.ReadBit(position, 3);
        m_showCategory = provider.ReadBit(position, 4);
        m_showSeriesName = provider.ReadBit(position, 5);
        m_showPercentage = provider.ReadBit(position, 6);
        position += 1;

        m_fillColor = provider.ReadUInt16(position);
        position += 2;

        m_positionCode = provider.ReadUInt16(position);
        position += 2;


        // After parsing, OptionalValue holds the word read at offset 30, which Angle interprets.
        m_optionalValue = provider.ReadInt16(position);
    }

    /// <summary>
    /// Infill internal data of record structures
    /// </summary>
    /// <param name="provider">Provider to write data to</param>
    /// <param name="position">Position in buffer</param>
    /// <param name="version">Excel version to write record to</param>
    public override void InfillInternalData(DataProvider provider, int position,
        ExcelVersion version)
    {
        // Writes at fixed offsets from position instead of advancing it, mirroring the layout
        // ParseStructure reads.
        provider.WriteByte(position, m_horizontalAlignment);
        provider.WriteByte(position + 1, m_verticalAlignment);

        provider.WriteUInt16(position + 2, m_backgroundMode);

        provider.WriteUInt32(position + 4, m_left);
        provider.WriteUInt32(position + 8, m_top);
        provider.WriteUInt32(position + 12, m_width);
        provider.WriteUInt32(position + 16, m_height);
        provider.WriteUInt32(position + 20, m_reserved);

        // The whole flag word goes first, and the per-bit writes then overwrite bits 0-7 of byte
        // 24 and bits 3-6 of byte 25 from the booleans. Reversing the order would lose boolean
        // changes, and the untouched bits, such as rotation, come from m_flags. For a new record
        // m_flags is 0, and byte 24 becomes 0xB1 from bits 0, 4, 5 and 7.
        provider.WriteUInt16(position + 24, m_flags);

        provider.WriteBit(position + 24, m_isAutomatic, 0);
        provider.WriteBit(position + 24, m_isBordered, 1);
        provider.WriteBit(position + 24, m_isRounded, 2);
        provider.WriteBit(position + 24, m_isAttached, 3);
        provider.WriteBit(position + 24, m_isHidden, 4);
        provider.WriteBit(position + 24, m_isLocked, 5);
        provider.WriteBit(position + 24, m_showValue, 6);
        provider.WriteBit(position + 24, m_isDefault, 7);

        provider.WriteBit(position + 25, m_showLegendKey, 3);
        provider.WriteBit(position + 25, m_showCategory, 4);
        provider.WriteBit(position + 25, m_showSeriesName, 5);
        provider.WriteBit(position + 25, m_showPercentage, 6);

        provider.WriteUInt16(position + 26, m_fillColor);
        provider.WriteUInt16(position + 28, m_positionCode);

        // A null value is written as 0.
        provider.WriteInt16(position + 30, m_optionalValue == null ? (short)0 : m_optionalValue.GetValueOrDefault());

        // Stores the written length, which equals RecordLength.
        this.m_iLength = 32;
    }
}
