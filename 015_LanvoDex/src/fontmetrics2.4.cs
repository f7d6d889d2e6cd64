/*
 * Holds a font's metrics in thousandths of the font size and converts them to actual lengths for a
 * given size and sub- or superscript setting. Every getter scales through GetScaledSize, and Clone
 * returns a copy that has its own width table.
 */
using System;
using LanvoDex.Graphics;

internal class FontMetrics2 : ICloneable
{
    public float Ascender;
    public float Descender;
    public string FontName;
    internal string FamilyName;
    public string Style;
    public float FontSize;
    public float Height;
    public int Flags;
    public int Weight;
    public int Leading;
    public float SubScriptFactor;
    public float SuperScriptFactor;
    private IGlyphWidths m_widths;

    public FontMetrics2()
    {
    }

    #region Properties
    public IGlyphWidths Widths
    {
        get
        {
            return m_widths;
        }
        set
        {
            m_widths = value;
        }
    }
    #endregion

    #region Methods
    public float GetAscent(PdfStringFormat format)
    {
        // For example, Ascender 800 at FontSize 10 gives 800 * 0.001 * 10 = 8.
        return Ascender * 0.001f * GetScaledSize(format);
    }

    public float GetDescent(PdfStringFormat format)
    {
        return Descender * 0.001f * GetScaledSize(format);
    }

    public float GetLeading(PdfStringFormat format)
    {
        return Leading * 0.001f * GetScaledSize(format);
    }

    public float GetLineHeight(PdfStringFormat format)
    {
        // Abs keeps the sum the same whatever sign Descender is stored with.
        return GetAscent(format) + Math.Abs(GetDescent(format)) + GetLeading(format);
    }

    public float GetScaledSize(PdfStringFormat format)
    {
        // A null format, or one that is neither superscript nor subscript, keeps FontSize;
        // superscript with a factor of 1.5 turns 12 into 8.
        float size = FontSize;
        if (format != null)
        {
            switch (format.SubSuperScript)
            {
                case PdfSubSuperScript.SuperScript:
                    size /= SuperScriptFactor;
                    break;
                case PdfSubSuperScript.SubScript:
                    size /= SubScriptFactor;
                    break;
            }
        }
        return size;
    }

    public object Clone()
    {
        FontMetrics2 metrics = (FontMetrics2)MemberwiseClone();
        // Widths must be set before cloning, and the clone gets its own copy of the widths rather
        // than sharing them.
        metrics.Widths = Widths.Clone();
        return metrics;
    }
    #endregion
}
