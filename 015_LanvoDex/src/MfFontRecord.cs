/*
 * Holds a font definition read from a metafile record and turns it into a FontMetrics through
 * FontResolver. One ReadFrom overload reads 16-bit fields and a face name decoded with the
 * charset's code page. The other reads a leading handle, 32-bit fields and a Unicode face name.
 * Both end in SetFaceName, which may shrink height, and CreateFont should follow reading because
 * style and size come from the fields read.
 */
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class MfFontRecord : MfObject
{
    public const string DefaultFontFamily = "Microsoft Sans Serif";
    public const float DefaultFontSize = 12f;

    private int charset;

    private int escapement;

    private string faceName;

    /// <summary>
    /// Stays Regular until GetFontStyle first derives a style; from then on that stored value is
    /// returned as is, even after another ReadFrom.
    /// </summary>
    private FontStyle fontStyle;

    private int handle;

    private int height;

    private bool italic;

    private bool strikeout;

    private bool underline;

    private int weight;

    internal MfFontRecord()
    {
        var key = 0;
        // Zero height makes GetFontSize fall back to 12 if no record is read.
        height = 0;
        escapement = 0;
        weight = 0;
        fontStyle = FontStyle.Regular;
        italic = (underline = (strikeout = false));
        faceName = PdfNamedAction.b("", key);
    }

    internal Encoding Encoding
    {
        get
        {
            // Charset maps to a code page, with 1252 passed as the fallback; the 16-bit ReadFrom
            // decodes the face name with this, so charset must be read first.
            return Encoding.GetEncoding(CodePages.GetCodePageOrDefault(Charset, 1252));
        }
    }

    internal float PointSize
    {
        get
        {
            return escapement / 10f;
        }
    }

    internal string FaceName
    {
        get
        {
            return faceName;
        }
        set
        {
            faceName = value;
        }
    }

    internal int Charset
    {
        get
        {
            return charset;
        }
    }

    MfGdiObjectType MfObject.ObjectType
    {
        get
        {
            return MfGdiObjectType.Font;
        }
    }

    public int Handle
    {
        get
        {
            return handle;
        }
        set
        {
            handle = value;
        }
    }

    internal void ReadFrom(MetafileReader2 reader)
    {
        // The unassigned reads skip values this class does not keep, so the position stays aligned
        // with the fixed field layout.
        height = reader.ReadInt16();
        reader.ReadInt16();
        escapement = reader.ReadInt16();
        reader.ReadInt16();
        weight = reader.ReadInt16();
        italic = reader.ReadBoolean();
        underline = reader.ReadBoolean();
        strikeout = reader.ReadBoolean();
        charset = reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        // Charset is already set here, so Encoding picks its code page; 32 is passed as the
        // length.
        SetFaceName(reader.ReadString(32, Encoding));
    }

    internal void ReadFrom(MetafileReader reader)
    {
        // In this layout the object handle comes first, and the numeric fields are 32-bit.
        handle = reader.ReadInt32();
        height = reader.ReadInt32();
        reader.ReadInt32();
        escapement = reader.ReadInt32();
        reader.ReadInt32();
        weight = reader.ReadInt32();
        italic = reader.ReadBoolean();
        underline = reader.ReadBoolean();
        strikeout = reader.ReadBoolean();
        charset = reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        SetFaceName(reader.ReadUnicodeString(32));
    }

    private void SetFaceName(string name)
    {
        // Runs after height is read, since AdjustFaceName may rescale it.
        name = DataUtilities.TransformChars(name);
        name = SymbolFontEncoding.NormalizeName(name);
        faceName = name;
        AdjustFaceName();
    }

    private void AdjustFaceName()
    {
        var key = 11;

        // A name with the decoded prefix has its height scaled to 80% and its first character
        // dropped; for example, height 20 becomes 16.
        if (faceName.StartsWith(PdfNamedAction.b("", key)))
        {
            height = MathUtil.RoundToInt(height * 0.8);
            faceName = faceName.Substring(1, faceName.Length - 1);
        }
    }

    internal FontMetrics CreateFont()
    {
        // Style and size are derived from the stored fields, so call this after ReadFrom.
        var defaultFontStyle = GetFontStyle();
        var name = faceName;
        var key = 2;
        return FontResolver.GetInstance().__n5feceb66ffc86f38d952786c(name, GetFontSize(), defaultFontStyle, PdfNamedAction.b("", key));
    }

    private FontStyle GetFontStyle()
    {
        if (fontStyle != FontStyle.Regular)
        {
            return fontStyle;
        }

        // Weight 700 or above counts as bold; for example, weight 700 with italic set gives Bold |
        // Italic.
        if (weight >= 700)
        {
            fontStyle |= FontStyle.Bold;
        }

        if (italic)
        {
            fontStyle |= FontStyle.Italic;
        }

        if (underline)
        {
            fontStyle |= FontStyle.Underline;
        }

        if (strikeout)
        {
            fontStyle |= FontStyle.Strikeout;
        }

        return fontStyle;
    }

    private float GetFontSize()
    {
        // The sign of height is ignored, so -16 and 16 both give 16; zero falls back to 12, the
        // DefaultFontSize value.
        if (height != 0)
        {
            return System.Math.Abs(height);
        }

        return 12f;
    }
}
