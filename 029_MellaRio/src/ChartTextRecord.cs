/*
 * Reads and writes a fixed 32-byte chart text block: two alignment bytes, a background mode, four
 * 32-bit rectangle values, one more 32-bit value, a 16-bit flag word, a fill color index, a
 * label-position word and a signed angle. ParseStructure reads the fields in layout order from a
 * DataProvider, and InfillInternalData writes them back at fixed offsets and sets the length to
 * 32. The low byte of the flag word and bits 3 to 6 of its high byte are also held as separate
 * bools, and on write those bools decide the matching bits. Rotation and LabelPosition are masked
 * views onto the flag word and the label-position word, and Angle converts between a signed value
 * and its stored form.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Charts;

/// <summary>
/// This record specifies the text data.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartText)]
internal class ChartTextRecord : BiffRecordRaw
{
    /// <summary>
    /// 1792 is 0x0700, which selects bits 8 to 10 of the flag word. Those are bits 0 to 2 of byte
    /// 25, which none of the bool fields overlap.
    /// </summary>
    public const int RotationMask = 1792;
    public const int ByteBitCount = 8;
    /// <summary>
    /// Selects the low four bits of the label-position word, so it holds positions 0 to 15.
    /// </summary>
    public const int LabelPositionMask = 15;
    public const int DefaultFlags = 0;
    /// <summary>
    /// Matches the sum of the field widths: 1 + 1 + 2 + 5 × 4 + 2 + 2 + 2 + 2 = 32.
    /// </summary>
    public const int RecordLength = 32;

    /// <summary>
    /// The initial values here and on the bool fields below are what a record built with the
    /// parameterless constructor carries until it is parsed or set.
    /// </summary>
    [FieldLayout(0, 1)]
    private byte ajdk = 1;

    [FieldLayout(1, 1)]
    private byte ajdl = 1;

    [FieldLayout(2, 2)]
    private ushort ajdm = 1;

    [FieldLayout(4, 4)]
    private uint ajdn;

    [FieldLayout(8, 4)]
    private uint ajdo;

    [FieldLayout(12, 4)]
    private uint ajdp;

    [FieldLayout(16, 4)]
    private uint ajdq;

    [FieldLayout(20, 4)]
    private uint ajdr;

    [FieldLayout(24, 2)]
    private ushort ajds;

    /// <summary>
    /// These bools share bytes 24 and 25 with the flag word. Of the eight in byte 24, bits 0, 4, 5
    /// and 7 start true.
    /// </summary>
    [FieldLayout(24, 0, TFieldType.Bit)]
    private bool ajdv = true;

    [FieldLayout(24, 1, TFieldType.Bit)]
    private bool ajdw;

    [FieldLayout(24, 2, TFieldType.Bit)]
    private bool ajdx;

    [FieldLayout(24, 3, TFieldType.Bit)]
    private bool ajdy;

    [FieldLayout(24, 4, TFieldType.Bit)]
    private bool ajdz = true;

    [FieldLayout(24, 5, TFieldType.Bit)]
    private bool ajea = true;

    [FieldLayout(24, 6, TFieldType.Bit)]
    private bool ajeb;

    [FieldLayout(24, 7, TFieldType.Bit)]
    private bool ajec = true;

    [FieldLayout(25, 3, TFieldType.Bit)]
    private bool ajed;

    [FieldLayout(25, 4, TFieldType.Bit)]
    private bool ajee;

    [FieldLayout(25, 5, TFieldType.Bit)]
    private bool ajef;

    [FieldLayout(25, 6, TFieldType.Bit)]
    private bool ajeg;

    [FieldLayout(26, 2)]
    private ushort ajdt;

    [FieldLayout(28, 2)]
    private ushort ajdu;

    /// <summary>
    /// The true argument marks the angle as optional. A null value is read as 0 by Angle and
    /// written as 0.
    /// </summary>
    [FieldLayout(30, 2, true)]
    private short? ajeh;

    public ChartHorzAlignmentType HorizontalAlignment
    {
        get
        {
            return (ChartHorzAlignmentType)ajdk;
        }
        set
        {
            ajdk = (byte)value;
        }
    }

    /// <summary>
    /// Vertical alignment of the bounding rectangle of the text. This field specifies
    /// how the anchor point of the bounding rectangle is positioned against the text
    /// inside the bounding rectangle.
    /// </summary>
    public ChartVertAlignmentType VerticalAlignment
    {
        get
        {
            return (ChartVertAlignmentType)ajdl;
        }
        set
        {
            ajdl = (byte)value;
        }
    }

    /// <summary>
    /// <para>
    /// Background mode for the text. This field can have one of the following values:
    /// 1 — Background is transparent.
    /// 2 — Background is filled and uses the color specified by the BIFF8 color index
    /// field. This is specified in the associated CHARTFORMAT record.
    /// </para>
    /// Value range: [1; 2]
    /// </summary>
    public ChartBackgroundMode BackgroundMode
    {
        get
        {
            return (ChartBackgroundMode)ajdm;
        }
        set
        {
            ajdm = (ushort)value;
        }
    }

    /// <summary>
    /// X-coordinate of the upper-left corner of the bounding rectangle.
    /// </summary>
    public uint OffsetX
    {
        get
        {
            return ajdn;
        }
        set
        {
            ajdn = value;
        }
    }

    /// <summary>
    /// Y-coordinate of the upper-left corner of the bounding rectangle.
    /// </summary>
    public uint OffsetY
    {
        get
        {
            return ajdo;
        }
        set
        {
            ajdo = value;
        }
    }

    /// <summary>
    /// Size of the bounding rectangle or undefined.This value is in points. A resolution
    /// of 1/20th of a point applies.
    /// </summary>
    public uint Width
    {
        get
        {
            return ajdp;
        }
        set
        {
            ajdp = value;
        }
    }

    /// <summary>
    /// Size of the bounding rectangle or undefined.This value is in points. A resolution
    /// of 1/20th of a point applies.
    /// </summary>
    public uint Height
    {
        get
        {
            return ajdq;
        }
        set
        {
            ajdq = value;
        }
    }

    public uint ExtraData
    {
        get
        {
            return ajdr;
        }
        set
        {
            ajdr = value;
        }
    }

    public ushort Flags
    {
        get
        {
            return ajds;
        }
    }

    /// <summary>
    /// Returns the stored 16-bit word as an ExcelColors value without any range check.
    /// </summary>
    public ExcelColors FillColor
    {
        get
        {
            return (ExcelColors)ajdt;
        }
        set
        {
            ajdt = (ushort)value;
        }
    }

    public ushort LabelPositionBits
    {
        get
        {
            return ajdu;
        }
        set
        {
            ajdu = value;
        }
    }

    public bool Flag0
    {
        get
        {
            return ajdv;
        }
        set
        {
            ajdv = value;
        }
    }

    public bool Flag1
    {
        get
        {
            return ajdw;
        }
        set
        {
            ajdw = value;
        }
    }

    public bool Flag2
    {
        get
        {
            return ajdx;
        }
        set
        {
            ajdx = value;
        }
    }

    public bool Flag3
    {
        get
        {
            return ajdy;
        }
        set
        {
            ajdy = value;
        }
    }

    public bool Flag4
    {
        get
        {
            return ajdz;
        }
        set
        {
            ajdz = value;
        }
    }

    public bool Flag5
    {
        get
        {
            return ajea;
        }
        set
        {
            ajea = value;
        }
    }

    public bool Flag6
    {
        get
        {
            return ajeb;
        }
        set
        {
            ajeb = value;
        }
    }

    public bool Flag7
    {
        get
        {
            return ajec;
        }
        set
        {
            ajec = value;
        }
    }

    public bool SecondFlag3
    {
        get
        {
            return ajed;
        }
        set
        {
            ajed = value;
        }
    }

    public bool SecondFlag4
    {
        get
        {
            return ajee;
        }
        set
        {
            ajee = value;
        }
    }

    public bool SecondFlag5
    {
        get
        {
            return ajef;
        }
        set
        {
            ajef = value;
        }
    }

    public bool SecondFlag6
    {
        get
        {
            return ajeg;
        }
        set
        {
            ajeg = value;
        }
    }

    /// <summary>
    /// Rotation
    /// </summary>
    public TRotation Rotation
    {
        get
        {
            // The masked bits are shifted right by 8, so the rotation comes out as 0 to 7. For
            // example, a flag word of 0x0300 gives 3.
            return (TRotation)(BiffRecordRaw.GetBits(ajds, RotationMask) >> 8);
        }
        set
        {
            // The value is shifted left by 8 before masking, so only its low three bits land in
            // bits 8 to 10. Every other bit of the flag word is kept.
            BiffRecordRaw.SetBits(ref ajds, RotationMask, (ushort)((ushort)value << 8));
        }
    }

    public DataLabelPositionType LabelPosition
    {
        get
        {
            // Only the low four bits count. A stored word of 0x0013 gives position 3.
            return (DataLabelPositionType)BiffRecordRaw.GetBits(ajdu, LabelPositionMask);
        }
        set
        {
            // Replaces only the low four bits and keeps the upper twelve.
            BiffRecordRaw.SetBits(ref ajdu, LabelPositionMask, (ushort)value);
        }
    }

    public short Angle
    {
        get
        {
            // A missing angle counts as 0.
            short angle = ajeh.HasValue ? ajeh.GetValueOrDefault() : (short)0;
            // Stored values 0 to 90 come back negated, so 45 gives -45 and 0 gives 0. Values 91 to
            // 180 drop by 90, so 135 gives 45. Other values, such as -5 or 200, come back
            // unchanged.
            if (angle < 0 || angle > 90)
            {
                if (angle > 90 && angle <= 180)
                {
                    angle -= 90;
                }
                return angle;
            }
            return (short)-angle;
        }
        set
        {
            // This mirrors the getter. -90 to 0 is stored negated, so -45 becomes 45, and 1 to 90
            // is stored plus 90, so 45 becomes 135. Values outside -90 to 90 are stored as given.
            // For inputs from -90 to 90, reading back returns what was set.
            if (value >= -90 && value <= 0)
            {
                value = (short)-value;
            }
            else if (value > 0 && value <= 90)
            {
                value += 90;
            }
            ajeh = value;
        }
    }

    /// <summary>
    /// Exposes the raw stored angle without the conversion done by Angle, including null.
    /// </summary>
    public short? OptionalAngle
    {
        get
        {
            return ajeh;
        }
        set
        {
            ajeh = value;
        }
    }

    /// <summary>
    /// The minimum and maximum sizes are both 32, so the record has a fixed length.
    /// </summary>
    public override int MinimumRecordSize => RecordSize;
    /// <inheritdoc />
    public int RecordSize
    {
        get
        {
            return 32;
        }
    }

    public override int MaximumRecordSize => MaxRecordSize;
    /// <inheritdoc />
    public int MaxRecordSize
    {
        get
        {
            return 32;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartTextRecord"/> class.
    /// </summary>
    public ChartTextRecord() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartTextRecord"/> class.
    /// </summary>
    public ChartTextRecord(Stream A_0, out int A_1) : base(A_0, out A_1) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartTextRecord"/> class.
    /// </summary>
    public ChartTextRecord(int A_0) : base(A_0) { }

    /// <inheritdoc />
    public override void ParseStructure(DataProvider storage, int offset, int arrayLength, ExcelVersion version)
    {
        // Each field is read at the current offset, and the offset then moves on by that field's
        // width, following the same layout as the FieldLayout attributes.
        ajdk = storage.ReadByte(offset);

        offset++;

        ajdl = storage.ReadByte(offset);

        offset++;

        ajdm = storage.ReadUInt16(offset);

        offset += 2;

        ajdn = storage.ReadUInt32(offset);

        offset += 4;

        ajdo = storage.ReadUInt32(offset);

        offset += 4;

        ajdp = storage.ReadUInt32(offset);

        offset += 4;

        ajdq = storage.ReadUInt32(offset);

        offset += 4;

        ajdr = storage.ReadUInt32(offset);

        offset += 4;

        // The flag word is read without moving the offset, so the bit reads below take the same
        // two bytes again. The bools then copy bits 0 to 7 of the low byte.
        ajds = storage.ReadUInt16(offset);

        ajdv = storage.ReadBit(offset, 0);
        ajdw = storage.ReadBit(offset, 1);
        ajdx = storage.ReadBit(offset, 2);
        ajdy = storage.ReadBit(offset, 3);
        ajdz = storage.ReadBit(offset, 4);
        ajea = storage.ReadBit(offset, 5);
        ajeb = storage.ReadBit(offset, 6);
        ajec = storage.ReadBit(offset, 7);

        // Moves to the high byte of the flag word. Only bits 3 to 6 are copied into bools, and
        // bits 0 to 2 (rotation) and bit 7 stay only in the flag word.
        offset++;

        ajed = storage.ReadBit(offset, 3);
        ajee = storage.ReadBit(offset, 4);
        ajef = storage.ReadBit(offset, 5);
        ajeg = storage.ReadBit(offset, 6);

        // The second increment finishes stepping over the 2-byte flag word, so the offset reaches
        // 26 relative to the start.
        offset++;

        ajdt = storage.ReadUInt16(offset);

        offset += 2;

        ajdu = storage.ReadUInt16(offset);

        offset += 2;

        // After parsing the angle is never null, even when the stored value is 0.
        ajeh = storage.ReadInt16(offset);
    }

    /// <inheritdoc />
    public override void InfillInternalData(DataProvider A_0, int A_1, ExcelVersion A_2)
    {
        // Every field is written at a fixed distance from A_1, and A_1 itself is never advanced.
        A_0.WriteByte(A_1, ajdk);
        A_0.WriteByte(A_1 + 1, ajdl);
        A_0.WriteUInt16(A_1 + 2, ajdm);
        A_0.WriteUInt32(A_1 + 4, ajdn);
        A_0.WriteUInt32(A_1 + 8, ajdo);
        A_0.WriteUInt32(A_1 + 12, ajdp);
        A_0.WriteUInt32(A_1 + 16, ajdq);
        A_0.WriteUInt32(A_1 + 20, ajdr);
        // The whole flag word is written first, and the bit writes that follow overwrite parts of
        // it. So the bool fields decide bits 0 to 7 of byte 24 and bits 3 to 6 of byte 25, even if
        // they differ from Flags. Rotation and bit 7 of byte 25 come from the flag word.
        A_0.WriteUInt16(A_1 + 24, ajds);
        A_0.WriteBit(A_1 + 24, ajdv, 0);
        A_0.WriteBit(A_1 + 24, ajdw, 1);
        A_0.WriteBit(A_1 + 24, ajdx, 2);
        A_0.WriteBit(A_1 + 24, ajdy, 3);
        A_0.WriteBit(A_1 + 24, ajdz, 4);
        A_0.WriteBit(A_1 + 24, ajea, 5);
        A_0.WriteBit(A_1 + 24, ajeb, 6);
        A_0.WriteBit(A_1 + 24, ajec, 7);
        // Bits 0 to 2 of byte 25 are skipped here so the rotation value written with the flag word
        // survives.
        A_0.WriteBit(A_1 + 25, ajed, 3);
        A_0.WriteBit(A_1 + 25, ajee, 4);
        A_0.WriteBit(A_1 + 25, ajef, 5);
        A_0.WriteBit(A_1 + 25, ajeg, 6);
        A_0.WriteUInt16(A_1 + 26, ajdt);
        A_0.WriteUInt16(A_1 + 28, ajdu);
        // A null angle is written as 0. That is why a record whose angle was never set writes the
        // same bytes as one whose angle is 0.
        A_0.WriteInt16(A_1 + 30, ajeh == null ? (short) 0 : ajeh.GetValueOrDefault());
        // Sets the record length to the fixed size, which matches RecordSize.
        m_iLength = 32;
    }
}
