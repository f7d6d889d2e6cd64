/*
 * Holds one font definition read from a metafile record and turns it into a FontHandle. Either
 * Read overload fills the height, escapement, weight, style flags, charset and face name, from
 * 16-bit or 32-bit fields. SetFaceName then normalises the name and may shrink the height.
 * CreateFont later combines that name with GetFontSize and GetFontStyle.
 */
using System;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;


internal class MetafileFont : MetafileObject
{
    private int charSet;
    private string faceName;
    private int handle;
    public const string DefaultFaceName = "Microsoft Sans Serif";

    public const float DefaultSize = 12f;
    private int escapement;
    private FontStyle style;
    private int height;
    private bool italic;
    private bool strikeout;
    private bool underline;
    private int weight;

    /// <summary>
    /// Height starts at zero, so a font that was never read gets the 12-point fallback in
    /// GetFontSize.
    /// </summary>
    internal MetafileFont()
    {
        this.height = 0;
        this.escapement = 0;
        this.weight = 0;
        this.style = FontStyle.Regular;
        this.italic = false;
        this.underline = false;
        this.strikeout = false;
        this.faceName = "Microsoft Sans Serif";
    }

    internal Encoding Encoding
    {
        get
        {
            // The code page given to GetEncoding is whatever spr4129.abfi returns for the charset
            // and 1252.
            return Encoding.GetEncoding(spr4129.abfi(this.CodePage, 1252));
        }
    }

    internal float Size
    {
        get
        {
            return (float)this.escapement / 10f;
        }
    }

    internal string FaceName
    {
        get
        {
            return this.faceName;
        }
        set
        {
            this.faceName = value;
        }
    }

    internal int CodePage
    {
        get
        {
            return this.charSet;
        }
    }

    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType MetafileObject.__nd4735e3a265e16eee03f5971()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType.Font;
    }

    public int Handle
    {
        get
        {
            return this.handle;
        }
        set
        {
            this.handle = value;
        }
    }

    internal void Read(ShortRecordReader reader)
    {
        this.height = (int)reader.ReadInt16();
        reader.ReadInt16();
        this.escapement = (int)reader.ReadInt16();
        reader.ReadInt16();
        this.weight = (int)reader.ReadInt16();
        this.italic = reader.ReadBoolean();
        this.underline = reader.ReadBoolean();
        this.strikeout = reader.ReadBoolean();
        // The charset is read before the face name because this overload decodes that name through
        // Encoding, which depends on it.
        this.charSet = (int)reader.ReadByte();
        // These four bytes are read only to step past them to the 32-byte face name.
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        this.SetFaceName(reader.ocd(32, this.Encoding));
    }

    internal void Read(IntRecordReader reader)
    {
        // Unlike the 16-bit layout, this one begins with the object handle, and its face name is
        // read without the font's Encoding.
        this.handle = reader.ReadInt32();
        this.height = reader.ReadInt32();
        reader.ReadInt32();
        this.escapement = reader.ReadInt32();
        reader.ReadInt32();
        this.weight = reader.ReadInt32();
        this.italic = reader.ReadBoolean();
        this.underline = reader.ReadBoolean();
        this.strikeout = reader.ReadBoolean();
        this.charSet = (int)reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        this.SetFaceName(reader.aoge(32));
    }

    private void SetFaceName(string name)
    {
        this.faceName = PrivateUseMapper.ResolveNamedAlias(StreamUtil.abdt(name));
        // Runs after height has been read, since the trim may scale it.
        this.TrimFaceNamePrefix();
    }

    private void TrimFaceNamePrefix()
    {
        // When the name starts with this prefix, height times 0.8 goes through MathHelper2.ajga
        // (20 goes in as 16.0), and exactly one leading character is removed.
        if (this.faceName.StartsWith(PdfNamedAction.b("", 12)))
        {
            this.height = MathHelper2.ajga(this.height * 0.8);
            this.faceName = this.faceName.Substring(1, this.faceName.Length - 1);
        }
    }

    internal FontHandle CreateFont()
    {
        return GraphicsFactory.wos().__n5feceb66ffc86f38d952786c(this.faceName, this.GetFontSize(), this.GetFontStyle(), PdfNamedAction.b("", 15));
    }

    private FontStyle GetFontStyle()
    {
        // A style that is not Regular is returned as already built; otherwise flags are ORed in
        // and kept, so weight 700 with italic set gives Bold | Italic.
        if (this.style != FontStyle.Regular)
        {
            return this.style;
        }
        if (this.weight >= 700)
        {
            this.style |= FontStyle.Bold;
        }
        if (this.italic)
        {
            this.style |= FontStyle.Italic;
        }
        if (this.underline)
        {
            this.style |= FontStyle.Underline;
        }
        if (this.strikeout)
        {
            this.style |= FontStyle.Strikeout;
        }
        return this.style;
    }

    private float GetFontSize()
    {
        if (this.height != 0)
        {
            // The sign of height is dropped, so -16 and 16 both give 16.
            return (float)Math.Abs(height);
        }
        return 12f;
    }
}
