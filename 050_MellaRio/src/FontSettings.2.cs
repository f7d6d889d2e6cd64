/*
 * Holds a font's attributes as plain mutable fields and turns them into a System.Drawing Font.
 * BuildFont adds the underline bit to the style. It then checks the named family so that a plain
 * regular request falls back to bold, italic or bold italic when the family has no regular face.
 * Last, it builds the Font in points, passing the charset only when one is set. Copy makes a
 * member-wise duplicate, so setting a field on the copy leaves the original's field as it was.
 */
using MellaRio;
using System;
using System.Drawing;

internal class FontSettings : ICloneable
{
    private string fontName;
    private FontStyle style;
    private float size;
    /// <summary>
    /// Null means no charset; BuildFont then uses the Font constructor that takes none.
    /// </summary>
    private byte? charSet;
    private FontUnderlineType underline;
    /// <summary>
    /// BuildFont reads only Underline, never this flag, when it decides whether to add the
    /// underline bit.
    /// </summary>
    private bool isUnderlined;
    private Color color;
    private bool useAutoColor;
    private bool isLocked;

    internal string FontName
    {
        get { return this.fontName; }
        set { this.fontName = value; }
    }

    internal FontStyle Style
    {
        get { return this.style; }
        set { this.style = value; }
    }

    internal float Size
    {
        get { return this.size; }
        set { this.size = value; }
    }

    internal byte? CharSet
    {
        get { return this.charSet; }
        set { this.charSet = value; }
    }

    internal FontUnderlineType Underline
    {
        get { return this.underline; }
        set { this.underline = value; }
    }

    internal bool IsUnderlined
    {
        get { return this.isUnderlined; }
        set { this.isUnderlined = value; }
    }

    internal Color Color
    {
        get { return this.color; }
        set { this.color = value; }
    }

    internal bool UseAutoColor
    {
        get { return this.useAutoColor; }
        set { this.useAutoColor = value; }
    }

    internal bool IsLocked
    {
        get { return this.isLocked; }
        set { this.isLocked = value; }
    }

    object ICloneable.Clone()
    {
        return this.MemberwiseClone();
    }

    internal FontSettings Copy()
    {
        return (FontSettings)((ICloneable)this).Clone();
    }

    internal Font BuildFont()
    {
        FontStyle fontStyle = this.Style;
        // Any Underline value other than None adds the bit, so Bold with an underline becomes
        // Bold|Underline.
        if (this.Underline != FontUnderlineType.None)
        {
            fontStyle |= FontStyle.Underline;
        }

        // Errors from looking up the family, such as an unknown name, are swallowed and the
        // requested style is kept; the Font is still built below.
        try
        {
            using (FontFamily family = new FontFamily(this.FontName))
            if (fontStyle == FontStyle.Regular && !family.IsStyleAvailable(FontStyle.Regular))
            {
                if (family.IsStyleAvailable(FontStyle.Bold))
                {
                    fontStyle = FontStyle.Bold;
                }
                else if (family.IsStyleAvailable(FontStyle.Italic))
                {
                    fontStyle = FontStyle.Italic;
                }
                else if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
                {
                    fontStyle = FontStyle.Bold | FontStyle.Italic;
                }
            }
        }
        catch (Exception)
        {
        }

        // A set charset goes into the Font as its GDI charset byte; otherwise the overload without
        // a charset is used.
        byte? gdiCharSet = this.CharSet;
        if (gdiCharSet.HasValue)
        {
            return new Font(this.FontName, this.Size, fontStyle, GraphicsUnit.Point, gdiCharSet.Value);
        }

        return new Font(this.FontName, this.Size, fontStyle, GraphicsUnit.Point);
    }
}
