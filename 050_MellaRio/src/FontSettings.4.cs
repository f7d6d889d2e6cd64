/*
 * Holds font attributes through paired getter and setter methods and turns them into a
 * System.Drawing.Font in CreateFont. CreateFont reads only the name, size, style, underline and
 * character set. The other fields are only stored and returned. Duplicate gives a shallow copy.
 * The private static helpers turn spreadsheet font objects into style flags, a float size and an
 * optional character set. A caller must set at least the name and size before CreateFont. Style
 * starts as Regular and the character set starts as null.
 */
using System;
using System.Drawing;

using MellaRio;
using MellaRio.Core;

internal class FontSettings : ICloneable
{
    // Fields
    private string name;

    private FontStyle style;

    private float size;

    /// <summary>
    /// Null means CreateFont uses the Font constructor overload that takes no character set.
    /// </summary>
    private byte? charset;
    /// <summary>
    /// Any value other than None adds the Underline flag in CreateFont. The Style field itself is
    /// left unchanged.
    /// </summary>
    private MellaRio.FontUnderlineType underline;
    private bool enabled;
    private Color color;
    private bool shown;
    private bool reserved;

    // Properties 
    internal string FontName()
    {
        return this.name;
    }

    internal void FontName(string value)
    {
        this.name = value;
    }

    internal FontStyle Style()
    {
        return this.style;
    }

    internal void Style(FontStyle value)
    {
        this.style = value;
    }

    internal float Size()
    {
        return this.size;
    }

    internal void Size(float value)
    {
        this.size = value;
    }

    internal byte? CharSet()
    {
        return this.charset;
    }

    internal void CharSet(byte? value)
    {
        this.charset = value;
    }

    internal MellaRio.FontUnderlineType Underline()
    {
        return this.underline;
    }

    internal void Underline(MellaRio.FontUnderlineType value)
    {
        this.underline = value;
    }

    internal bool Enabled()
    {
        return this.enabled;
    }

    internal void Enabled(bool value)
    {
        this.enabled = value;
    }

    internal Color Color()
    {
        return this.color;
    }

    internal void Color(Color value)
    {
        this.color = value;
    }

    internal bool Shown()
    {
        return this.shown;
    }

    internal void Shown(bool value)
    {
        this.shown = value;
    }

    internal bool Reserved()
    {
        return this.reserved;
    }

    internal void Reserved(bool value)
    {
        this.reserved = value;
    }

    // Methods
    object ICloneable.Clone()
    {
        return this.MemberwiseClone();
    }

    /// <summary>
    /// MemberwiseClone copies every field. All of them are value types or immutable strings, so
    /// changing the copy's settings never changes the original.
    /// </summary>
    internal FontSettings Duplicate()
    {
        return (FontSettings) ((ICloneable) this).Clone();
    }

    /// <summary>
    /// Starts from Regular and ORs in one flag per true property. For example, a bold, italic font
    /// gives Bold | Italic, and a font with none of them stays Regular.
    /// </summary>
    private static FontStyle GetStyle(IFont font)
    {
        FontStyle regular = FontStyle.Regular;
        if (font.IsBold)
        {
            regular |= FontStyle.Bold;
        }
        if (font.IsItalic)
        {
            regular |= FontStyle.Italic;
        }
        if (font.IsStrikethrough)
        {
            regular |= FontStyle.Strikeout;
        }
        return regular;
    }

    /// <summary>
    /// Narrowing to float keeps only about seven significant digits of the point size.
    /// </summary>
    private static float ToSingle(double size)
    {
        return Convert.ToSingle(size);
    }

    /// <summary>
    /// Returns null when the font has no XlsFont, so a later CreateFont skips the character set
    /// argument.
    /// </summary>
    private static byte? GetCharSet(ExcelFont font)
    {
        MellaRio.Core.Spreadsheet.XlsFont font2 = font.__n5feceb66ffc86f38d952786c();
        if (font2 != null)
        {
            return new byte?(font2.CharSet);
        }
        return null;
    }

    internal Font CreateFont()
    {
        FontFamily family;
        FontStyle style = this.Style();
        if (this.Underline() != FontUnderlineType.None)
        {
            style |= FontStyle.Underline;
        }
        try
        {
            // The FontFamily constructor throws when the name isn't an installed family. The empty
            // catch then keeps the computed style, and the Font constructor below substitutes
            // another family. The using block disposes the family after the check.
            using (family = new FontFamily(this.FontName()))
            if (style == FontStyle.Regular && !family.IsStyleAvailable(FontStyle.Regular))
            {
                if (family.IsStyleAvailable(FontStyle.Bold))
                {
                    style = FontStyle.Bold;
                }
                else if (family.IsStyleAvailable(FontStyle.Italic))
                {
                    style = FontStyle.Italic;
                }
                else if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
                {
                    style = FontStyle.Bold | FontStyle.Italic;
                }
            }
        }
        catch (Exception)
        {
        }
        // A set character set is passed as the GDI charset byte, together with point units.
        byte? charSet = this.CharSet();
        if (charSet.HasValue)
        {
            return new Font(this.FontName(), this.Size(), style, GraphicsUnit.Point, this.CharSet().Value);
        }
        return new Font(this.FontName(), this.Size(), style, GraphicsUnit.Point);
    }
}
