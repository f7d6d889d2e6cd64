/*
 * Caches a font's vertical metrics at one size and answers size, style and width queries against
 * them. The constructor converts each metric once through font.wxd; Scale later multiplies the
 * size and every cached metric together, while widths and kerning are computed on demand from the
 * current size. Integer variants pass the float values through UnitConverter.alws.
 */
using System;
using System.Drawing;
internal class ScaledFont {
    public const float ItalicSkewAngle = 0.34906587f;
    private bool isScaled;
    private readonly TrueTypeFont3 font;
    private float size;
    private readonly FontStyle style;
    private float ascent;
    private float descent;
    private float lineSpacing;
    private float underlineThickness;
    /// <summary>
    /// Rejects a null font before any metric is read; ascent, descent, line spacing and underline
    /// thickness each come from a wx value converted at this size.
    /// </summary>
    public ScaledFont(float size, FontStyle style, TrueTypeFont3 fontProps) {
        if (fontProps == null) {
            throw new ArgumentNullException("fontProps");
        }
        font = fontProps;
        this.size = size;
        this.style = style;
        ascent = font.wxd((float)font.wxr(), this.size);
        descent = font.wxd((float)font.wxs(), this.size);
        lineSpacing = font.wxd((float)font.wxw(), this.size);
        underlineThickness = font.wxd((float)font.wxu(), this.size);
    }
    /// <summary>
    /// Keeps the metrics proportional: with factor 2, size 10 and ascent 8 become 20 and 16;
    /// isScaled then stays true, since nothing resets it.
    /// </summary>
    public void Scale(float factor) {
        size *= factor;
        ascent *= factor;
        descent *= factor;
        lineSpacing *= factor;
        underlineThickness *= factor;
        isScaled = true;
    }
    public TrueTypeFont3 Font() {
        return font;
    }
    public bool IsScaled() {
        return isScaled;
    }
    public FontStyle Style() {
        return style;
    }
    public bool IsBold() {
        return (style & FontStyle.Bold) != 0;
    }
    public bool IsItalic() {
        return (style & FontStyle.Italic) != 0;
    }
    /// <summary>
    /// True only when bold is requested and font.wxo() is false; italic emulation follows the same
    /// pattern with wxp.
    /// </summary>
    public bool NeedsBoldEmulation() {
        if (IsBold()) {
            return !font.wxo();
        }
        return false;
    }
    public bool NeedsItalicEmulation() {
        if (IsItalic()) {
            return !font.wxp();
        }
        return false;
    }
    public string FamilyName() {
        return font.wxe();
    }
    public float Size() {
        return size;
    }
    /// <summary>
    /// Changes only the size, so the cached ascent, descent and spacing keep their earlier values
    /// while width and kerning queries use the new size.
    /// </summary>
    public void SetSize(float value) {
        size = value;
    }
    public float Ascent() {
        return ascent;
    }
    public float Descent() {
        return descent;
    }
    public float UnderlineThickness() {
        return underlineThickness;
    }
    public float LineHeight() {
        return ascent + descent;
    }
    public int RoundedAscent() {
        return UnitConverter.alws((double)ascent);
    }
    public int RoundedDescent() {
        return UnitConverter.alws((double)descent);
    }
    public int RoundedTextHeight() {
        return RoundedAscent() + RoundedDescent();
    }
    /// <summary>
    /// The difference of two integer conversions, not a conversion of lineSpacing minus ascent and
    /// descent.
    /// </summary>
    public int ExtraLeading() {
        return RoundedLineSpacing() - RoundedTextHeight();
    }
    public int RoundedLineSpacing() {
        return UnitConverter.alws((double)lineSpacing);
    }
    public float LineSpacing() {
        return lineSpacing;
    }
    public float GetGlyphWidth(int glyph) {
        return font.wxd(glyph, size);
    }
    public float MeasureWidth(string text) {
        return font.wxd(text, size);
    }
    /// <summary>
    /// Height is ascent plus descent, without the extra leading included in LineSpacing.
    /// </summary>
    public SizeF MeasureSize(string text) {
        return new SizeF(MeasureWidth(text), LineHeight());
    }
    public int GetRoundedGlyphWidth(int glyph) {
        return UnitConverter.alws((double)GetGlyphWidth(glyph));
    }
    public int GetRoundedTextWidth(string text) {
        return UnitConverter.alws((double)MeasureWidth(text));
    }
    public static bool IsBlankName(string name) {
        return Guard.abpl(name, "fontFace");
    }
    public float GetKerningWidth(int first, int second) {
        return font.wxd(first, second, size);
    }
}
