internal partial class ShadingRecord : RecordBase {
    /// <summary>
    /// Returns the stored shading level; BuildColor maps values 0 through 16 to a colour, and any
    /// other value yields an unset colour.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal byte GetLevel()
    {
        return this.qfs;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLevel(byte value)
    {
        this.qfs = value;
    }

    /// <summary>
    /// Reads the level as one raw byte, matching the single byte that Save writes.
    /// </summary>
    protected override void Load(System.IO.BinaryReader reader)
    {
        this.SetLevel(reader.ReadByte());
    }

    protected override void Save(System.IO.BinaryWriter writer)
    {
        writer.Write(this.GetLevel());
    }

    /// <summary>
    /// Maps the level to a colour by setting components of a new ColorValue3 with agal, agam, agan
    /// and agao. Levels 2 to 8 set agam, agan and agao combinations to 255, and levels 9 to 15 set
    /// the same combinations in the same order to 128. For example, level 3 sets agan and agao to
    /// 255, and level 10 sets those two to 128. Level 16 sets all three to 192, and level 0 sets
    /// only agal to 255.
    /// </summary>
    internal ColorValue3 BuildColor()
    {
        ColorValue3 result = new ColorValue3();
        byte b = this.GetLevel();
        switch (b)
        {
            case 0:
                result.agal(255);
                break;
            // Level 1 sets nothing, so it returns the same unset colour as any level outside 0 to
            // 16.
            case 1:
                break;
            case 2:
                result.agan(255);
                break;
            case 3:
                result.agan(255);
                result.agao(255);
                break;
            case 4:
                result.agao(255);
                break;
            case 5:
                result.agam(255);
                result.agan(255);
                break;
            case 6:
                result.agam(255);
                break;
            case 7:
                result.agam(255);
                result.agao(255);
                break;
            case 8:
                result.agam(255);
                result.agao(255);
                result.agan(255);
                break;
            case 9:
                result.agan(128);
                break;
            case 10:
                result.agao(128);
                result.agan(128);
                break;
            case 11:
                result.agao(128);
                break;
            case 12:
                result.agam(128);
                result.agan(128);
                break;
            case 13:
                result.agam(128);
                break;
            case 14:
                result.agam(128);
                result.agao(128);
                break;
            case 15:
                result.agam(128);
                result.agao(128);
                result.agan(128);
                break;
            case 16:
                result.agam(192);
                result.agao(192);
                result.agan(192);
                break;
        }
        return result;
    }
}
internal partial class OffsetRecord : RecordBase {
    [System.Runtime.CompilerServices.SpecialName]
    internal long GetOffset()
    {
        return this.qfv;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetOffset(long value)
    {
        this.qfv = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetFlag()
    {
        return this.qfw;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFlag(bool value)
    {
        this.qfw = value;
    }

    /// <summary>
    /// Unpacks one value read by hxp. The low 30 bits (mask 1073741823) are the offset, and bit 30
    /// is the flag. For example, 0x40000010 loads offset 16 with the flag true.
    /// </summary>
    protected override void Load(System.IO.BinaryReader reader)
    {
        long num = BinaryHelper.hxp(reader);
        this.SetOffset(num & 1073741823L);
        this.SetFlag((num >> 30 & 1L) == 1L);
        // A value with bit 31 set is rejected with an exception instead of being loaded.
        if ((num >> 31 & 1L) != 0L)
        {
            throw new System.Exception("An exception occurred while trying to parse XLS file.");
        }
    }

    /// <summary>
    /// Rebuilds the packed form that Load reads. The offset is written with bit 30 (1073741824)
    /// added when the flag is set, so offset 16 with the flag on becomes 0x40000010.
    /// </summary>
    protected override void Save(System.IO.BinaryWriter writer)
    {
        long num = this.GetOffset();
        if (this.GetFlag())
        {
            num |= 1073741824L;
        }
        BinaryHelper.hxo(writer, num);
    }
}
internal partial class BorderRecord2 : RecordBase {
    [System.Runtime.CompilerServices.SpecialName]
    internal ColorValue3 GetColor()
    {
        return this.qfz;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetColor(ColorValue3 value)
    {
        this.qfz = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short GetLineWidth()
    {
        return this.qga;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLineWidth(short value)
    {
        this.qga = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal BorderRecord2.BrcType GetStyle()
    {
        return this.qgb;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStyle(BorderRecord2.BrcType value)
    {
        this.qgb = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte GetSpacing()
    {
        return this.qgc;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSpacing(byte value)
    {
        this.qgc = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShadow()
    {
        return this.qgd;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShadow(bool value)
    {
        this.qgd = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetFrame()
    {
        return this.qge;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFrame(bool value)
    {
        this.qge = value;
    }

    /// <summary>
    /// Creates the colour object here because Load reads into the existing instance returned by
    /// GetColor instead of replacing it.
    /// </summary>
    internal BorderRecord2()
    {
        this.qfz = new ColorValue3();
    }

    /// <summary>
    /// Fields are read in a fixed order: colour, line width, style, then one packed value. Save
    /// writes them in the same order, so the two methods must change together.
    /// </summary>
    protected override void Load(System.IO.BinaryReader reader)
    {
        this.GetColor().__n5feceb66ffc86f38d952786c(reader);
        this.SetLineWidth(BinaryHelper.hxo(reader));
        this.SetStyle((BorderRecord2.BrcType)BinaryHelper.hxo(reader));
        // The low 5 bits hold the spacing (0 to 31), bit 5 holds the shadow flag and bit 6 holds
        // the frame flag.
        int num = BinaryHelper.hxq(reader);
        this.SetSpacing((byte)(num & 31));
        this.SetShadow((num >> 5 & 1) == 1);
        this.SetFrame((num >> 6 & 1) == 1);
    }

    protected override void Save(System.IO.BinaryWriter writer)
    {
        this.GetColor().__n06de973bb45531d52cdbd483(writer);
        BinaryHelper.hxo(writer, this.GetLineWidth());
        BinaryHelper.hxo(writer, (short)this.GetStyle());
        // Packs the spacing, shadow (32) and frame (64) into one value, the reverse of Load. For
        // example, spacing 4 with a shadow and no frame gives 36.
        int value = this.GetSpacing() | (this.GetShadow() ? 32 : 0) | (this.GetFrame() ? 64 : 0);
        BinaryHelper.hxo(writer, value);
    }
}
internal partial class DocumentInfo : ActionBase2 {
    public DocumentInfo(Document4 document) : base(document)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetTitle()
    {
        return this.qsf;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTitle(string value)
    {
        this.qsf = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetAuthor()
    {
        return this.qsg;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAuthor(string value)
    {
        this.qsg = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetSubject()
    {
        return this.qsh;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSubject(string value)
    {
        this.qsh = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetKeywords()
    {
        return this.qsi;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetKeywords(string value)
    {
        this.qsi = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.DateTime GetCreationDate()
    {
        return this.qsk;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCreationDate(System.DateTime value)
    {
        this.qsk = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.DateTime GetModificationDate()
    {
        return this.qsl;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetModificationDate(System.DateTime value)
    {
        this.qsl = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string GetProducer()
    {
        return this.qsj;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetProducer(string value)
    {
        this.qsj = value;
    }

    /// <summary>
    /// Writes the metadata between akbd and akbe, and writes the named entries between acsr and
    /// acss.
    /// </summary>
    public override void WriteTo(ContentWriter writer)
    {
        writer.akbd(this);
        writer.acsr();
        // When ntb.ashu() returns an object, that object is first given this instance and then
        // written ahead of the named entries.
        if (ntb.ashu() != null)
        {
            ntb.ashu().__n4523540f1504cd17100c4835(this);
            writer.acsm(ntb.ashu());
        }
        writer.acsl("Title", this.qsf);
        writer.acsl("Author", this.qsg);
        writer.acsl("Subject", this.qsh);
        writer.acsl("Keywords", this.qsi);
        // The Company entry takes the producer field (qsj), and LastRevDate takes the creation
        // date, so these names differ from the getters that feed them.
        writer.acsl("Company", this.qsj);
        writer.acsn("LastRevDate", this.qsk);
        writer.acsn("ModifiedDate", this.qsl);
        writer.acss();
        writer.akbe();
    }
}
internal partial class StringListReader : RecordReaderBase {
    /// <summary>
    /// Wraps the raw bytes in a ByteArrayStream and uses default LayoutOptions, because the reader
    /// only collects strings and does not lay anything out.
    /// </summary>
    private StringListReader(byte[] data) : base(new ByteArrayStream(data), new LayoutOptions())
    {
    }

    /// <summary>
    /// Builds a one-use reader over the bytes and returns every string found in comment records, in
    /// the order they are read.
    /// </summary>
    internal static System.Collections.Specialized.StringCollection ReadStrings(byte[] data)
    {
        StringListReader tmp = new StringListReader(data);
        return tmp.ReadAll();
    }

    private System.Collections.Specialized.StringCollection ReadAll()
    {
        // The collection must exist before lck runs, because ReadRecords adds to it during that
        // call.
        this.qvu = new System.Collections.Specialized.StringCollection();
        this.lck(default(System.Drawing.SizeF), false);
        return this.qvu;
    }

    /// <summary>
    /// Runs once per record and ignores every record except EmfGdiComment.
    /// </summary>
    protected override void ReadRecords()
    {
        if (qvt.agmq() != LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfGdiComment)
        {
            return;
        }
        // The comment body starts with a byte count, and those bytes are decoded as UTF-16. The
        // last character is then dropped, so a count of 12 gives 6 characters and adds 5 of them.
        int count = qvs.ReadInt32();
        string str = System.Text.Encoding.Unicode.GetString(qvs.ReadBytes(count));
        this.qvu.Add(str.Substring(0, str.Length - 1));
    }

    /// <summary>
    /// Nothing needs finishing, because every string is already added as each record is read.
    /// </summary>
    protected override void Finish()
    {
    }

    /// <summary>
    /// Returns no visual element because this reader produces only the string list.
    /// </summary>
    protected override VisualElement __nef2d127de37b942baad06145()
    {
        return null;
    }
}
internal partial class IntegerValue : ChartSeries {
    public IntegerValue(int value)
    {
        this.rfv = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected int GetValue()
    {
        return this.rfv;
    }

    /// <summary>
    /// Returns the stored integer for every index, so the series acts as a constant.
    /// </summary>
    protected internal override double Evaluate(ChartIndex index)
    {
        return this.rfv;
    }

    public override string ToString3()
    {
        return this.GetValue().ToString();
    }
}
internal class ColumnNameFormatter : EncoderBase {
    public ColumnNameFormatter(EncodingContext2 context) : base(context)
    {
    }

    /// <summary>
    /// For positive numbers, picks one symbol from the ynl list and repeats it. The index is number
    /// % count, and the repeat count is (number - 1) / count + 1. With 26 symbols, 28 gives index 2
    /// written twice, and 26 gives index 0 written once, so index 0 serves exact multiples of the
    /// count.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(int number)
    {
        if (number > 0)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            int count = this.sdb().ynl().Count;
            int num2 = number % count;
            int num = (number - 1) / count;
            do
            {
                stringBuilder.Append(this.sdb().ynl()[num2]);
                num--;
            }
            while (num >= 0);
            return stringBuilder.ToString();
        }
        // Zero and negative numbers are handed to the sdb formatter from ynn instead of using the
        // symbol list.
        return this.sdb().ynn().sdb(number);
    }
}
internal class TextAlignLastProperty : PropertyBase<LanvoDex.General.Paper.Css.Model.TextAlignLast> {
    internal TextAlignLastProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlignLast, token, tokens)
    {
    }

    internal TextAlignLastProperty(LanvoDex.General.Paper.Css.Model.TextAlignLast value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlignLast, value)
    {
    }

    /// <summary>
    /// The parameterless constructor exists only so CreateInstance can make a fresh, empty instance
    /// of this property type.
    /// </summary>
    private TextAlignLastProperty()
    {
    }

    protected override PropertyBase2<EnumValue<LanvoDex.General.Paper.Css.Model.TextAlignLast>> CreateInstance()
    {
        return new TextAlignLastProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TextAlignLastProperty CreateDefault()
    {
        return new TextAlignLastProperty(LanvoDex.General.Paper.Css.Model.TextAlignLast.Auto);
    }
}
