/*
 * Declares an assembly-level attribute holding a text, a level and an enabled flag, and several
 * plain data holders, the most involved being FontDescriptor. FontDescriptor stores a font's name,
 * size, style flags, underline kind, colour and optional character set, and can produce a shallow
 * copy of itself. CreateFont combines these settings into a System.Drawing.Font measured in
 * points. Along the way it adds underline to the style and, for a plain style, falls back to a
 * style the family actually offers. Static helpers derive a FontStyle from bold, italic and
 * strikethrough flags, narrow a double size to float, and read a character set from a spreadsheet
 * font.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using MellaRio.Conversion;
using MellaRio.Core;
using MellaRio;

using HeaderFooter=MellaRio.Conversion.Element.HeaderFooter;

/// <summary>
/// Can only be applied to an assembly and is hidden from COM; its three values are fixed by the
/// constructor and exposed read-only.
/// </summary>
[ComVisibleAttribute(false)]
[AttributeUsageAttribute(AttributeTargets.Assembly)]
public sealed class MetadataAttribute: Attribute
{
    private string text;
    private bool enabled;
    private int level;

    /// <summary>
    /// Arguments are stored as given with no checks; note the parameter order is text, level, then
    /// enabled, unlike the field order.
    /// </summary>
    public MetadataAttribute(string text, int level, bool enabled)
    {
        this.text = text;
        this.level = level;
        this.enabled = enabled;
    }

    public string Text
    {
        get
        {
            return text;
        }
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }
    }

    public int Level
    {
        get
        {
            return level;
        }
    }
}

class ElementBase{}

class HeaderFooterField : ElementBase
{
    private HeaderFooter.HFFieldType fieldType;

    private CaptionStyle target;

    private string text;

    internal HeaderFooter.HFFieldType FieldType
    {
        get
        {
            return fieldType;
        }
        set
        {
            fieldType = value;
        }
    }

    internal CaptionStyle Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    internal string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
        }
    }
}

class Placeholder{}

class FontDescriptor : System.ICloneable
{
    private string fontName;
    private System.Drawing.FontStyle style;
    private float size;
    /// <summary>
    /// Null means no character set is known, in which case CreateFont uses the Font constructor
    /// overload without one.
    /// </summary>
    private System.Nullable<byte> charSet;
    /// <summary>
    /// Kept apart from Style; CreateFont adds FontStyle.Underline for any value other than None.
    /// </summary>
    private MellaRio.FontUnderlineType underline;
    private bool isBold;
    private System.Drawing.Color color;
    private bool isItalic;
    private bool isStrikethrough;

    internal string FontName
    {
        get
        {
            return fontName;
        }
        set
        {
            fontName = value;
        }
    }

    internal System.Drawing.FontStyle Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
        }
    }

    internal float Size
    {
        get
        {
            return size;
        }
        set
        {
            size = value;
        }
    }

    internal System.Nullable<byte> CharSet
    {
        get
        {
            return charSet;
        }
        set
        {
            charSet = value;
        }
    }

    internal MellaRio.FontUnderlineType Underline
    {
        get
        {
            return underline;
        }
        set
        {
            underline = value;
        }
    }

    internal bool IsBold
    {
        get
        {
            return isBold;
        }
        set
        {
            isBold = value;
        }
    }

    internal System.Drawing.Color Color
    {
        get
        {
            return color;
        }
        set
        {
            color = value;
        }
    }

    internal bool IsItalic
    {
        get
        {
            return isItalic;
        }
        set
        {
            isItalic = value;
        }
    }

    internal bool IsStrikethrough
    {
        get
        {
            return isStrikethrough;
        }
        set
        {
            isStrikethrough = value;
        }
    }

    /// <summary>
    /// MemberwiseClone is shallow, but every field is a string or a value type, so later changes to
    /// the copy's properties do not reach the original.
    /// </summary>
    object System.ICloneable.Clone()
    {
        return MemberwiseClone();
    }

    internal FontDescriptor Copy()
    {
        return (FontDescriptor)((System.ICloneable)this).Clone();
    }

    /// <summary>
    /// Starts from Regular and ORs in one flag per set property, so a bold italic font gives Bold |
    /// Italic and a font with none of these gives Regular; underline is not considered here.
    /// </summary>
    private static System.Drawing.FontStyle GetFontStyle(MellaRio.Core.IFont font)
    {
        System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;
        if (font.IsBold)
        {
            result |= System.Drawing.FontStyle.Bold;
        }
        if (font.IsItalic)
        {
            result |= System.Drawing.FontStyle.Italic;
        }
        if (font.IsStrikethrough)
        {
            result |= System.Drawing.FontStyle.Strikeout;
        }
        return result;
    }

    private static float ConvertSize(double value)
    {
        return System.Convert.ToSingle(value);
    }

    /// <summary>
    /// Yields null when the ExcelFont has no spreadsheet font object behind it, otherwise that
    /// object's CharSet.
    /// </summary>
    private static System.Nullable<byte> GetCharSet(MellaRio.ExcelFont font)
    {
        MellaRio.Core.Spreadsheet.XlsFont xlsFont = font.__n5feceb66ffc86f38d952786c();
        if (null != xlsFont)
        {
            return (System.Nullable<byte>)xlsFont.CharSet;
        }
        return (System.Nullable<byte>)null;
    }

    /// <summary>
    /// Works on a local copy of Style, so the descriptor itself is never changed by the fallback
    /// below.
    /// </summary>
    internal System.Drawing.Font CreateFont()
    {
        System.Drawing.FontStyle fontStyle = Style;
        if (Underline != MellaRio.FontUnderlineType.None)
        {
            fontStyle |= System.Drawing.FontStyle.Underline;
        }
        try
        {
            // The FontFamily constructor throws for an unknown family name; the empty catch then
            // leaves fontStyle as computed so far, and the family is disposed when the if
            // statement ends.
            using (System.Drawing.FontFamily family = new System.Drawing.FontFamily(FontName))
            if (fontStyle == System.Drawing.FontStyle.Regular && !family.IsStyleAvailable(System.Drawing.FontStyle.Regular))
            {
                if (family.IsStyleAvailable(System.Drawing.FontStyle.Bold))
                {
                    fontStyle = System.Drawing.FontStyle.Bold;
                }
                else if (family.IsStyleAvailable(System.Drawing.FontStyle.Italic))
                {
                    fontStyle = System.Drawing.FontStyle.Italic;
                }
                else if (family.IsStyleAvailable(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
                {
                    fontStyle = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
                }
            }
        }
        catch (System.Exception)
        {
        }
        // Size is passed with GraphicsUnit.Point, so it is read as points; the character set is
        // passed only when one is present.
        System.Nullable<byte> fontCharSet = CharSet;
        if (fontCharSet.HasValue)
        {
            return new System.Drawing.Font(FontName, Size, fontStyle, System.Drawing.GraphicsUnit.Point, fontCharSet.Value);
        }
        return new System.Drawing.Font(FontName, Size, fontStyle, System.Drawing.GraphicsUnit.Point);
    }
}
