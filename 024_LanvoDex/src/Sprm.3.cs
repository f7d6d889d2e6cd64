internal partial class Sprm : Node {
    internal bool IsFlagged() {
        return flag;
    }
    internal void SetFlagged(bool value) {
        flag = value;
    }
    internal short GetValue() {
        return value;
    }
    internal void SetValue(short newValue) {
        value = newValue;
    }
    internal Sprm.SgcType GetSgcType() {
        return sgcType;
    }
    internal void SetSgcType(Sprm.SgcType value) {
        sgcType = value;
    }
    internal Sprm.SpraType GetSpraType() {
        return spraType;
    }
    internal void SetSpraType(Sprm.SpraType value) {
        spraType = value;
    }
    /// <summary>
    /// Unpacks the code into its four parts with FromInt.
    /// </summary>
    public Sprm(int code) {
        this.FromInt(code);
    }
    public Sprm() {
    }
    /// <summary>
    /// Formats the packed code as its SprmEnum member through a format string obtained from
    /// PdfNamedAction.b.
    /// </summary>
    public override string ToString() {
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 7), (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)this.ToInt());
    }
    /// <summary>
    /// Reads a code with hxi and unpacks it. WriteTo writes it back as a 4-byte int through
    /// BinaryWriter.Write(int).
    /// </summary>
    protected override void ReadFrom(System.IO.BinaryReader reader) {
        int code = BinaryHelper.hxi(reader);
        this.FromInt(code);
    }
    protected override void WriteTo(System.IO.BinaryWriter writer) {
        writer.Write(this.ToInt());
    }
    /// <summary>
    /// Bits 0–8 are the value, bit 9 is the flag, bits 10–12 the sgc type and bits 13–15 the spra
    /// type; higher bits are dropped. For example, 0x6A03 gives value 3, flag true, sgc 2 and spra
    /// 3.
    /// </summary>
    private void FromInt(int code) {
        this.SetValue((short)(code & 511));
        this.SetFlagged((code & 512) == 512);
        this.SetSgcType((Sprm.SgcType)(code >> 10 & 7));
        this.SetSpraType((Sprm.SpraType)(code >> 13 & 7));
    }
    /// <summary>
    /// Repacks the four parts in the layout FromInt reads; the example 3&lt;&lt;13 | 2&lt;&lt;10 |
    /// 0x200 | 3 gives 0x6A03 again.
    /// </summary>
    public int ToInt() {
        int code = (int)this.GetSpraType() << 13 | (int)GetSgcType() << 10;
        int flagBit = IsFlagged() ? 512 : 0;
        return code | flagBit | GetValue();
    }
    /// <summary>
    /// This byte-array overload stores the operand bytes as given, with no clamping.
    /// </summary>
    internal static SprmRecord CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum id, byte[] operand) {
        SprmRecord record = new SprmRecord();
        record.SetOperand(new Sprm((int)id));
        record.SetBytes(operand);
        return record;
    }
    /// <summary>
    /// Limits three groups of ids: sprmCHps to 2..3276, the Abs positions to -31679..31681, and the
    /// Before/After spacings to 0..31680. Any other id passes through, so 5000 for sprmCHps becomes
    /// 3276 while other ids keep 5000.
    /// </summary>
    private static int ClampOperand(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum id, int operand) {
        if (id == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCHps) {
            if (operand < 2) {
                operand = 2;
            } else if (operand > 3276) {
                operand = 3276;
            }
        } else if (id == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaAbs || id == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAbs) {
            if (operand < -31679) {
                operand = -31679;
            } else if (operand > 31681) {
                operand = 31681;
            }
        } else if (id == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaBefore || id == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAfter) {
            if (operand < 0) {
                operand = 0;
            } else if (operand > 31680) {
                operand = 31680;
            }
        }
        return operand;
    }
    internal static SprmRecord CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum id, short operand) {
        // Every clamp bound lies within the short range, so casting back keeps the clamped value.
        // Unclamped ids return the original short unchanged.
        operand = (short)ClampOperand(id, operand);
        SprmRecord record = new SprmRecord();
        record.SetOperand(new Sprm((int)id));
        record.SetBytes(BinaryHelper.hxg(operand));
        return record;
    }
    internal static SprmRecord CreatePair(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum id, int operand) {
        operand = ClampOperand(id, operand);
        SprmRecord record = new SprmRecord();
        record.SetOperand(new Sprm((int)id));
        // The clamped int is converted to float before encoding, so the stored bytes come from the
        // float overload of hxg.
        record.SetBytes(BinaryHelper.hxg((float)operand));
        return record;
    }
}
