/*
 * Holds a metafile font record read from either a 16-bit or a 32-bit record layout, and turns it
 * into a font for rendering. Both loaders read height, escapement, weight, style flags and
 * charset, skip the other fields, then pass a 32-character face name to ApplyFaceName.
 * ApplyFaceName normalizes and decodes the name, and trims a leading prefix together with the
 * height. CreateFontHandle combines the face name, a positive height and the style flags, and the
 * player sees the record through IGdiPlusGraphicsObject as a Font object with a handle.
 */
using System;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class FontRecord : IGdiPlusGraphicsObject
{
    public const string DefaultFaceName = "Microsoft Sans Serif";

    public const float DefaultSize = 12f;

    private int m_charset;

    private int m_escapement;

    private string m_faceName;

    private FontStyle m_style;

    private int m_handle;

    private int m_height;

    private bool m_italic;

    private bool m_strikeout;

    private bool m_underline;

    private int m_weight;

    internal FontRecord()
    {
        m_faceName = PdfNamedAction.b("", 19);
        m_height = 0;
        m_escapement = 0;
        m_weight = 0;
        m_style = FontStyle.Regular;
        m_italic = false;
        m_underline = false;
        m_strikeout = false;
    }

    internal Encoding GetTextEncoding()
    {
        // The encoding depends on m_charset, so this gives a meaningful result only after a loader
        // has set the charset.
        int codePage = CodePageMap.GetCodePage(GetCharset(), 1252);
        return Encoding.GetEncoding(codePage);
    }

    internal float GetSize()
    {
        return m_escapement / 10f;
    }

    internal string GetFontName()
    {
        return m_faceName;
    }

    internal void SetFontName(string value)
    {
        m_faceName = value;
    }

    internal int GetCharset()
    {
        return m_charset;
    }

    MfGdiObjectType IGdiPlusGraphicsObject.GetObjectType()
    {
        return MfGdiObjectType.Font;
    }

    public int GetHandle()
    {
        return m_handle;
    }

    int IGdiPlusGraphicsObject.GetHandle()
    {
        return GetHandle();
    }

    public void SetHandle(int value)
    {
        m_handle = value;
    }

    internal void LoadFontRecord16(FontDataReader3 r)
    {
        m_height = r.ReadInt16();
        // The values read and discarded here only move the reader forward so that later fields
        // line up with the record layout.
        r.ReadInt16();
        m_escapement = r.ReadInt16();
        r.ReadInt16();
        m_weight = r.ReadInt16();
        m_italic = r.ReadBoolean();
        m_underline = r.ReadBoolean();
        m_strikeout = r.ReadBoolean();
        // The charset is read before the face name because the 16-bit loader decodes the name with
        // GetTextEncoding, which depends on it.
        m_charset = r.ReadByte();
        r.ReadByte();
        r.ReadByte();
        r.ReadByte();
        r.ReadByte();
        ApplyFaceName(r.ReadString(32, GetTextEncoding()));
    }

    internal void LoadFontRecord32(EmfPlusStreamReader r)
    {
        // The 32-bit layout carries its own handle first; records from the 16-bit layout get
        // theirs only through SetHandle.
        m_handle = r.ReadInt32();
        m_height = r.ReadInt32();
        r.ReadInt32();
        m_escapement = r.ReadInt32();
        r.ReadInt32();
        m_weight = r.ReadInt32();
        m_italic = r.ReadBoolean();
        m_underline = r.ReadBoolean();
        m_strikeout = r.ReadBoolean();
        m_charset = r.ReadByte();
        r.ReadByte();
        r.ReadByte();
        r.ReadByte();
        r.ReadByte();
        ApplyFaceName(r.ReadString(32));
    }

    private void ApplyFaceName(string name)
    {
        name = FontNameNormalizer.Normalize(name);
        name = SymbolTextConverter.DecodeActionName(name);
        m_faceName = name;
        AdjustForPrefix();
    }

    private void AdjustForPrefix()
    {
        if (m_faceName.StartsWith(PdfNamedAction.b("", 7)))
        {
            // When the prefix is present, the height shrinks to 80 percent, rounded down, so 20
            // becomes 16, and the first character is dropped from the name.
            m_height = MathUtil.Floor(m_height * 0.8);
            m_faceName = m_faceName.Substring(1, m_faceName.Length - 1);
        }
    }

    internal FontMetrics CreateFontHandle()
    {
        return FontFactory2.GetInstance().CreateFont(m_faceName, GetHeight(), GetFontStyle(), PdfNamedAction.b("", 13));
    }

    private FontStyle GetFontStyle()
    {
        // The first call stores the computed flags in m_style, so later calls return that value
        // even if the flag fields change. A weight of 700 or more counts as bold, so 400 does not.
        if (m_style != FontStyle.Regular)
        {
            return m_style;
        }
        if (m_weight >= 700)
        {
            m_style |= FontStyle.Bold;
        }
        if (m_italic)
        {
            m_style |= FontStyle.Italic;
        }
        if (m_underline)
        {
            m_style |= FontStyle.Underline;
        }
        if (m_strikeout)
        {
            m_style |= FontStyle.Strikeout;
        }
        return m_style;
    }

    private float GetHeight()
    {
        if (m_height != 0)
        {
            // A negative height is used by its magnitude, so -16 gives 16; zero falls back to 12,
            // the same value as DefaultSize.
            return Math.Abs(m_height);
        }
        return 12f;
    }
}
