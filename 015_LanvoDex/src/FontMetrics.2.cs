/*
 * Caches a font's ascent, descent and height at one em size, converting them once in the
 * constructor through FontInfo.ney. Width queries for text, a glyph or a glyph pair go to the same
 * font with the current size. Scale multiplies the size and all three cached metrics and marks the
 * instance scaled. The Size setter replaces only the size, so the cached vertical metrics keep
 * their old values. Rounded variants all pass through MathUtil2.yga. The bold and italic checks
 * read the style, and the Needs members combine them with font checks.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal class FontMetrics
{
    /// <summary>
    /// 0.34906587 radians is 20 degrees.
    /// </summary>
    public const float ItalicSkewAngle = 0.34906587f;
    /// <summary>
    /// Only Scale sets this, and nothing in this class clears it.
    /// </summary>
    private bool isScaled;
    private readonly FontInfo font;
    private float size;
    private readonly FontStyle style;
    private float ascent;
    private float descent;
    private float height;
    public FontMetrics(float emSize, FontStyle fontStyle, FontInfo fontInfo)
    {
        if (fontInfo == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("乭灱味灵弻", 3));
        }
        font = fontInfo;
        size = emSize;
        style = fontStyle;
        // Each raw font metric is converted with the em size through the float overload of ney.
        ascent = font.ney((float)font.nfi(), size);
        descent = font.ney((float)font.nfk(), size);
        height = font.ney((float)font.nfm(), size);
    }
    public void Scale(float factor)
    {
        size *= factor;
        ascent *= factor;
        descent *= factor;
        height *= factor;
        isScaled = true;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public FontInfo Font()
    {
        return font;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsScaled()
    {
        return isScaled;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public FontStyle Style()
    {
        return style;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsBold()
    {
        // FontStyle.Regular is zero, so this is true whenever the Bold bit is set, whatever other
        // bits are present.
        return (style & FontStyle.Bold) != FontStyle.Regular;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsItalic()
    {
        return (style & FontStyle.Italic) != FontStyle.Regular;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool NeedsEmboldening()
    {
        // True only when bold is requested and the font's nfa check is false. NeedsSkew applies
        // the same rule to italic with nff.
        return IsBold() && !font.nfa();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool NeedsSkew()
    {
        return IsItalic() && !font.nff();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string FamilyName()
    {
        return font.net();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float Size()
    {
        return size;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Size(float value)
    {
        size = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float Ascent()
    {
        return ascent;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float Descent()
    {
        return descent;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float LineHeight()
    {
        // This sum leaves out the extra leading contained in height. MeasureSize uses it as the
        // text height.
        return ascent + descent;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int RoundedAscent()
    {
        return MathUtil2.yga((double)ascent);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int RoundedDescent()
    {
        return MathUtil2.yga((double)descent);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int RoundedLineHeight()
    {
        // This adds two separately rounded values, so it can differ by one from rounding the
        // unrounded sum.
        return RoundedAscent() + RoundedDescent();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int ExtraLeading()
    {
        // The result is negative when the rounded height is smaller than the rounded ascent plus
        // descent.
        return RoundedHeight() - RoundedLineHeight();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int RoundedHeight()
    {
        return MathUtil2.yga((double)height);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float Height()
    {
        return height;
    }
    public float GetGlyphWidth(int glyph)
    {
        return font.ney(glyph, size);
    }
    public float MeasureWidth(string text)
    {
        return font.ney(text, size);
    }
    public SizeF MeasureSize(string text)
    {
        return new SizeF(MeasureWidth(text), LineHeight());
    }
    public int MeasureGlyphWidth(int glyph)
    {
        return MathUtil2.yga((double)this.GetGlyphWidth(glyph));
    }
    public int MeasureWidthRounded(string text)
    {
        return MathUtil2.yga((double)MeasureWidth(text));
    }
    public static bool IsValidName(string name)
    {
        // Compares the name with one fixed string, using DataUtils.AreStringsEqual.
        return DataUtils.AreStringsEqual(name, PdfNamedAction.b("乭. Ⴖ", 3));
    }
    public float GetPairWidth(int first, int second)
    {
        // Passes both glyphs together with the current size, so the font can return a width for
        // the pair.
        return font.ney(first, second, size);
    }
}
