/*
 * Holds a font size and style for a Document4 family together with ascent, descent and line
 * height, which the constructor derives once from the family's own values through GetCellHeight at
 * that size. Scale multiplies the size and all three metrics by one ratio and sets IsModified,
 * while SetSize changes only the size. The pixel properties convert each stored metric through
 * UnitConverter.ToPixels, and the measuring methods pass the current size to the family's
 * GetTextWidth.
 */
using System;
using System.Drawing;

internal class FontMetrics2
{
    public const float SkewAngle = 0.34906587f;

    private Boolean m_needUpdate;
    private readonly Document4 m_fontFamily;
    private float m_fontSize;
    private readonly System.Drawing.FontStyle m_FontStyle;
    private float m_fontAscent;
    private float m_fontDescent;
    private float m_fontLineHeight;

    public FontMetrics2(float nfontSize, System.Drawing.FontStyle nFontStyle, Document4 nFontFamily)
    {
        if (nFontFamily == null)
        {
            throw new System.ArgumentNullException("nFontFamily");
        }
        this.m_fontFamily = nFontFamily;
        this.m_fontSize = nfontSize;
        this.m_FontStyle = nFontStyle;
        this.m_fontAscent = this.m_fontFamily.GetCellHeight((float)this.m_fontFamily.GetAscent(), this.m_fontSize);
        this.m_fontDescent = this.m_fontFamily.GetCellHeight((float)this.m_fontFamily.GetDescent(), this.m_fontSize);
        this.m_fontLineHeight = this.m_fontFamily.GetCellHeight((float)this.m_fontFamily.GetLineHeight(), this.m_fontSize);
    }

    /// <summary>
    /// The stored metrics are scaled directly instead of asked from the family again; ratio 2 on
    /// size 10 gives size 20 and doubles ascent, descent and line height.
    /// </summary>
    public void Scale(float ratio)
    {
        this.m_fontSize = this.m_fontSize * ratio;
        this.m_fontAscent = this.m_fontAscent * ratio;
        this.m_fontDescent = this.m_fontDescent * ratio;
        this.m_fontLineHeight = this.m_fontLineHeight * ratio;
        this.m_needUpdate = true;
    }

    public Document4 Family
    {
        get { return this.m_fontFamily; }
    }

    public Boolean IsModified
    {
        get { return this.m_needUpdate; }
    }

    public FontStyle Style
    {
        get { return this.m_FontStyle; }
    }

    public Boolean IsBold
    {
        get { return (this.m_FontStyle & System.Drawing.FontStyle.Bold) != 0; }
    }

    public Boolean IsItalic
    {
        get { return (this.m_FontStyle & System.Drawing.FontStyle.Italic) != 0; }
    }

    /// <summary>
    /// True only for a bold style whose family reports no bold oblique; a style without bold gives
    /// false whatever the family reports.
    /// </summary>
    public Boolean IsUnderlined
    {
        get
        {
            if (this.IsBold)
            {
                return !this.m_fontFamily.HasBoldOblique();
            }
            return false;
        }
    }

    /// <summary>
    /// Same rule as IsUnderlined, using italic and HasItalicOblique.
    /// </summary>
    public Boolean IsStrikeout
    {
        get
        {
            if (this.IsItalic)
            {
                return !this.m_fontFamily.HasItalicOblique();
            }
            return false;
        }
    }

    public String FamilyName
    {
        get { return this.m_fontFamily.GetFontFamilyName(); }
    }

    public float Size
    {
        get { return this.m_fontSize; }
    }

    /// <summary>
    /// Unlike Scale, this neither sets IsModified nor recomputes Ascent, Descent or LineHeight, so
    /// those keep the values of the earlier size.
    /// </summary>
    public void SetSize(float size)
    {
        this.m_fontSize = size;
    }

    public float Ascent
    {
        get { return this.m_fontAscent; }
    }

    public float Descent
    {
        get { return this.m_fontDescent; }
    }

    public float TotalHeight
    {
        get { return this.m_fontAscent + this.m_fontDescent; }
    }

    public int AscentPixels
    {
        get { return UnitConverter.ToPixels((double)this.m_fontAscent); }
    }

    public int DescentPixels
    {
        get { return UnitConverter.ToPixels((double)this.m_fontDescent); }
    }

    /// <summary>
    /// Sums two separately converted values, so it can differ from converting TotalHeight in one
    /// step.
    /// </summary>
    public int PixelHeight
    {
        get { return this.AscentPixels + this.DescentPixels; }
    }

    /// <summary>
    /// Negative when the converted line height is smaller than the converted ascent plus descent.
    /// </summary>
    public int LeadingPixels
    {
        get { return this.LineHeightPixels - this.PixelHeight; }
    }

    public int LineHeightPixels
    {
        get { return UnitConverter.ToPixels((double)this.m_fontLineHeight); }
    }

    public float LineHeight
    {
        get { return this.m_fontLineHeight; }
    }

    public float MeasureGlyph(int codePoint)
    {
        return this.m_fontFamily.GetTextWidth(codePoint, this.m_fontSize);
    }

    public float MeasureString(String text)
    {
        return this.m_fontFamily.GetTextWidth(text, this.m_fontSize);
    }

    /// <summary>
    /// Width comes from MeasureString, while the height is TotalHeight for any text.
    /// </summary>
    public SizeF MeasureStringSize(String text)
    {
        return new SizeF(MeasureString(text), TotalHeight);
    }

    public int GlyphPixels(int codePoint)
    {
        return UnitConverter.ToPixels((double)this.MeasureGlyph(codePoint));
    }

    public int MeasureStringPixels(String text)
    {
        return UnitConverter.ToPixels((double)this.MeasureString(text));
    }

    public static Boolean IsSameFamily(String str)
    {
        return CommonHelpers.AreEqualStrings(str, "");
    }

    /// <summary>
    /// Passes desSize and the current size to the family's three-argument GetTextWidth.
    /// </summary>
    public float MeasureRange(int codePoint, int desSize)
    {
        return this.m_fontFamily.GetTextWidth(codePoint, desSize, this.m_fontSize);
    }
}
