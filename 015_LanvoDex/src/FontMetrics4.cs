/*
 * Stores a font's metrics in thousandth units and turns them into sizes for a string format. Each
 * getter multiplies the stored value by 0.001 and by GetScaleFactor, which starts from BaseSize
 * and shrinks it for sub- or superscript. Clone gives a copy with its own width table.
 */
using System;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts;

internal class FontMetrics4 : ICloneable
{
    public float Ascent;
    public float Descent;
    public bool IsItalic;
    public short WeightClass;
    public short StyleFlags;
    public string FontName;
    internal string familyName;
    public string FullName;
    public float BaseSize;
    public float Scale;
    public int Index;
    public int Flags;
    public int LineGap;
    public float SubscriptScale;
    public float SuperscriptScale;
    private PdfArrayBase widthTable;

    public PdfArrayBase WidthTable
    {
        get
        {
            return widthTable;
        }
        set
        {
            widthTable = value;
        }
    }

    public float GetAscent(PdfStringFormat A_0)
    {
        return Ascent * 0.001f * GetScaleFactor(A_0);
    }

    public float GetDescent(PdfStringFormat A_0)
    {
        return Descent * 0.001f * GetScaleFactor(A_0);
    }

    public float GetLeading(PdfStringFormat A_0)
    {
        return LineGap * 0.001f * GetScaleFactor(A_0);
    }

    /// <summary>
    /// Descent goes through Math.Abs so a negative descent still adds height; with Ascent 800,
    /// Descent -200, LineGap 0 and BaseSize 10 this gives 8 + 2 + 0 = 10.
    /// </summary>
    public float GetLineHeight(PdfStringFormat A_0)
    {
        return GetAscent(A_0) + (float)Math.Abs(GetDescent(A_0)) + GetLeading(A_0);
    }

    /// <summary>
    /// A null format, or one with neither sub- nor superscript, returns BaseSize unchanged;
    /// superscript with BaseSize 12 and SuperscriptScale 1.5 gives 8, and a zero scale divides to
    /// infinity.
    /// </summary>
    public float GetScaleFactor(PdfStringFormat A_0)
    {
        float result = BaseSize;
        if (A_0 != null)
        {
            switch (A_0.SubSuperScript)
            {
                case PdfSubSuperScript.SuperScript:
                    result /= SuperscriptScale;
                    break;
                case PdfSubSuperScript.SubScript:
                    result /= SubscriptScale;
                    break;
            }
        }

        return result;
    }

    public object Clone()
    {
        // MemberwiseClone alone would share the width table, so it is duplicated; WidthTable must
        // be set or this throws.
        FontMetrics4 metrics = (FontMetrics4)MemberwiseClone();
        metrics.WidthTable = WidthTable.Duplicate();
        return metrics;
    }
}
