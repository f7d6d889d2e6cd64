/// <summary>
/// Parses a metafile font record and turns it into a ScaledFont. One Read overload takes 16-bit
/// fields from a MetafileReader, the other 32-bit fields from a BinaryReader2 starting with the
/// object index; fields not kept are still read so the following fields line up. The face name goes
/// through two helper calls, and if it then starts with a fixed prefix, the height is multiplied by
/// 0.8 and the first character dropped. ToFont uses the absolute height, or 12 when zero, and a
/// style built from weight 700 or more plus the italic, underline and strikeout flags.
/// </summary>
internal class MetafileFont : EmfRecord
{
    public const string DefaultFaceName = "Microsoft Sans Serif";

    public const float DefaultHeight = 12f;

    private int charSet;

    private int escapement;

    private string faceName;

    private System.Drawing.FontStyle style;

    private int objectIndex;

    private int height;

    private bool italic;

    private bool strikeout;

    private bool underline;

    private int weight;

    internal MetafileFont()
    {
        this.height = 0;
        this.escapement = 0;
        this.weight = 0;
        this.style = System.Drawing.FontStyle.Regular;
        this.italic = false;
        this.underline = false;
        this.strikeout = false;
        this.faceName = LanvoDex.Actions.PdfNamedAction.b("", 16);
    }

    internal System.Text.Encoding GetEncoding()
    {
        int codePage = CodePageTables.GetCodePage(this.GetCharSet(), 1252);
        return System.Text.Encoding.GetEncoding(codePage);
    }

    internal float GetSize()
    {
        return (float)this.escapement / 10f;
    }

    internal string GetFaceName()
    {
        return this.faceName;
    }

    internal void SetFaceName(string value)
    {
        this.faceName = value;
    }

    internal int GetCharSet()
    {
        return this.charSet;
    }

    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType EmfRecord.__nd4735e3a265e16eee03f5971()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType.Font;
    }

    public int GetObjectIndex()
    {
        return this.objectIndex;
    }

    public void GetObjectType(int value)
    {
        this.objectIndex = value;
    }

    internal void Read(MetafileReader reader)
    {
        this.height = reader.ReadInt16();
        reader.ReadInt16();
        this.escapement = reader.ReadInt16();
        reader.ReadInt16();
        this.weight = reader.ReadInt16();
        this.italic = reader.ReadBoolean();
        this.underline = reader.ReadBoolean();
        this.strikeout = reader.ReadBoolean();
        this.charSet = reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        this.ApplyFaceName(reader.ooo(32, this.GetEncoding()));
    }

    internal void Read(BinaryReader2 reader)
    {
        this.objectIndex = reader.ReadInt32();
        this.height = reader.ReadInt32();
        reader.ReadInt32();
        this.escapement = reader.ReadInt32();
        reader.ReadInt32();
        this.weight = reader.ReadInt32();
        this.italic = reader.ReadBoolean();
        this.underline = reader.ReadBoolean();
        this.strikeout = reader.ReadBoolean();
        this.charSet = reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        this.ApplyFaceName(reader.aort(32));
    }

    private void ApplyFaceName(string name)
    {
        name = Guard.abpl(name);
        name = spr3493.afju(name);
        this.faceName = name;
        this.AdjustVerticalFont();
    }

    private void AdjustVerticalFont()
    {
        if (!this.faceName.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 11)))
        {
            return;
        }

        this.height = AngleMath.ajrk((double)this.height * 0.8);
        this.faceName = this.faceName.Substring(1, this.faceName.Length - 1);
    }

    internal ScaledFont ToFont()
    {
        return GraphicsProvider.xbv().__n5feceb66ffc86f38d952786c(this.faceName, this.GetHeight(), this.GetFontStyle(), LanvoDex.Actions.PdfNamedAction.b("", 9));
    }

    private System.Drawing.FontStyle GetFontStyle()
    {
        if (this.style != System.Drawing.FontStyle.Regular)
        {
            return this.style;
        }

        if (this.weight >= 700)
        {
            this.style |= System.Drawing.FontStyle.Bold;
        }

        if (this.italic)
        {
            this.style |= System.Drawing.FontStyle.Italic;
        }

        if (this.underline)
        {
            this.style |= System.Drawing.FontStyle.Underline;
        }

        if (this.strikeout)
        {
            this.style |= System.Drawing.FontStyle.Strikeout;
        }

        return this.style;
    }

    private float GetHeight()
    {
        if (this.height != 0)
        {
            return (float)System.Math.Abs(this.height);
        }

        return DefaultHeight;
    }
}
