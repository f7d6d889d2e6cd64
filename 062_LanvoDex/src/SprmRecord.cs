/// <summary>
/// Packs a 16-bit code into four fields: a 9-bit operand, a flag bit, a 3-bit group kind and a
/// 3-bit size kind. Decode splits a code and Encode rebuilds it. The static helpers pair such a
/// record with operand bytes, first clamping some numeric operands into fixed ranges.
/// </summary>
internal class SprmRecord : BinaryRecord
{
    private bool flag;
    private short operand;
    private SgcType sgcKind;
    private SpraType spraKind;

    public SprmRecord(int value)
    {
        this.Decode(value);
    }

    public SprmRecord()
    {
    }

    /// <summary>
    /// Reads an unsigned 16-bit code and splits it; Write reverses this through Encode.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader)
    {
        int num = BinaryHelper.ReadUInt16(reader);
        this.Decode(num);
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        BinaryHelper.WriteUInt16(writer, this.Encode());
    }

    public override string ToString()
    {
        // Passes the re-encoded code, cast to SprmEnum, to the format string, so a defined code
        // appears by name and any other code as its number.
        return string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum) this.Encode());
    }

    /// <summary>
    /// Bits 0-8 are the operand, bit 9 the flag, bits 10-12 the group kind and bits 13-15 the size
    /// kind; 0x4A43 gives operand 0x43, flag true, Character and Byte2. Kinds are cast without
    /// range checks.
    /// </summary>
    private void Decode(int value)
    {
        this.Operand = (short) (value & 0x1ff);
        this.Flag = (value & 0x200) == 0x200;
        this.SgcKind = (SgcType) ((value >> 10) & 7);
        this.SpraKind = (SpraType) ((value >> 13) & 7);
    }

    /// <summary>
    /// Inverse of Decode: shifting the kinds back into place and OR-ing in the flag and operand
    /// turns those example fields back into 0x4A43.
    /// </summary>
    public int Encode()
    {
        return (((((int) this.SpraKind) << 13) | (((int) this.SgcKind) << 10)) | (this.Flag ? 0x200 : 0)) | this.Operand;
    }

    internal bool Flag
    {
        get { return this.flag; }
        set { this.flag = value; }
    }

    internal short Operand
    {
        get { return this.operand; }
        set { this.operand = value; }
    }

    internal SgcType SgcKind
    {
        get { return this.sgcKind; }
        set { this.sgcKind = value; }
    }

    internal SpraType SpraKind
    {
        get { return this.spraKind; }
        set { this.spraKind = value; }
    }

    /// <summary>
    /// Keeps the bytes exactly as given; unlike the numeric helpers it does no clamping.
    /// </summary>
    internal static SprmProperty CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm, byte[] data)
    {
        SprmProperty property = new SprmProperty();
        property.Record = new SprmRecord((int) sprm);
        property.Data = data;
        return property;
    }

    /// <summary>
    /// Returns value unchanged except for the listed codes: sprmCHps is held to 2..3276, the
    /// absolute position codes to -31679..31681, and the before and after spacing codes to
    /// 0..31680, so 40000 for sprmPDyaAfter becomes 31680.
    /// </summary>
    private static int ClampOperand(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm, int value)
    {
        if (sprm == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCHps)
        {
            if (value < 2)
            {
                return 2;
            }
            if (value > 3276)
            {
                return 3276;
            }
            return value;
        }
        switch (sprm)
        {
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaAbs:
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAbs:
                if (value < -31679)
                {
                    return -31679;
                }
                if (value > 31681)
                {
                    return 31681;
                }
                return value;

            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaBefore:
            case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAfter:
                if (value < 0)
                {
                    return 0;
                }
                if (value > 31680)
                {
                    return 31680;
                }
                return value;

            default:
                return value;
        }
    }

    internal static SprmProperty CreateFromInt16(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm, short value)
    {
        // Every clamp bound fits in a short, so casting the clamped result back loses nothing.
        value = (short) ClampOperand(sprm, value);
        SprmProperty property = new SprmProperty();
        property.Record = new SprmRecord((int) sprm);
        property.Data = BinaryHelper.Int16ToBytes(value);
        return property;
    }

    internal static SprmProperty CreateFromInt32(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm, int value)
    {
        // Clamps, then reinterprets the int as uint, so a negative value such as -31679 keeps its
        // two's-complement bit pattern in the bytes.
        value = ClampOperand(sprm, value);
        SprmProperty property = new SprmProperty();
        property.Record = new SprmRecord((int) sprm);
        property.Data = BinaryHelper.UInt32ToBytes((uint) value);
        return property;
    }

    internal enum SgcType
    {
        Paragraph = 1,
        Character = 2,
        Picture = 3,
        Section = 4,
        Table = 5
    }

    internal enum SpraType
    {
        ToggleOperand = 0,
        Byte1 = 1,
        Byte2 = 2,
        Byte4 = 3,
        Byte24 = 4,
        Byte25 = 5,
        Variable = 6,
        Byte3 = 7
    }
}
