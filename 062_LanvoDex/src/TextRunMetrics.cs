using System;
using LanvoDex.Graphics;
using System.Drawing;
using SpirePen = LanvoDex.Graphics.PdfPen;
using LanvoDex.Actions;

/// <summary>
/// Helper class which holds the metrics of a text run.
/// </summary>
internal class TextRunMetrics : ICloneable
{
    /// <summary>
    /// Ascent in thousandths of the font size.
    /// </summary>
    public float Ascent;
    /// <summary>
    /// Descent in thousandths of the font size.
    /// </summary>
    public float Descent;
    public bool HasOutline;
    public short OffsetX;
    public short OffsetY;
    /// <summary>
    /// 字体类型
    /// </summary>
    public string FontFamily;
    internal string Tag;
    public string DisplayText;
    /// <summary>
    /// 转换过的字体大小
    /// </summary>
    public float FontSize;
    public float Width;
    public int Weight;
    public int Level;
    /// <summary>
    /// Line gap in thousandths of the font size.
    /// </summary>
    public int LineGap;
    public float SubScriptDivisor;
    public float SuperScriptDivisor;
    private IntSequence sequence;

    #region for text metrics
    /// <summary>
    /// Helper method, to take into account font size and sub- or superscript.
    /// </summary>
    /// <param name="format">Spire text format settings.</param>
    /// <returns>Scaled ascent.</returns>
    public float GetAscent(PdfStringFormat format)
    {
        return (this.Ascent * 0.001f) * GetScaledFontSize(format);
    }
    /// <summary>
    /// Helper method, to take into account font size and sub- or superscript.
    /// </summary>
    /// <param name="format">Spire text format settings.</param>
    /// <returns>Scaled descent.</returns>
    public float GetDescent(PdfStringFormat format)
    {
        return (this.Descent * 0.001f) * GetScaledFontSize(format);
    }

    /// <summary>
    /// Helper method, to take into account font size and sub- or superscript.
    /// </summary>
    /// <param name="format">Spire text format settings.</param>
    /// <returns>Scaled line gap.</returns>
    public float GetLineGap(PdfStringFormat format)
    {
        return (this.LineGap * 0.001f) * GetScaledFontSize(format);
    }

    /// <summary>
    /// Internal helper method, which returns the scaled line height.
    /// </summary>
    public float GetLineHeight(PdfStringFormat format)
    {
        return (((this.GetAscent(format) + Math.Abs(this.GetDescent(format))) + this.GetLineGap(format)));
    }

    /// <summary>
    /// Helper method. Returns font size with subscript or superscript.
    /// </summary>
    /// <param name="format">Spire text format.</param>
    /// <returns>Font size.</returns>
    public float GetScaledFontSize(PdfStringFormat format)
    {
        float num = FontSize;
        if (format != null)
        {
            switch (format.SubSuperScript)
            {
                case PdfSubSuperScript.SubScript:
                    num /= SubScriptDivisor;
                    return num;
                case PdfSubSuperScript.SuperScript:
                    num /= SuperScriptDivisor;
                    return num;
            }
        }
        return num;
    }
    /// <summary>
    /// Duplicates state object.
    /// </summary>
    /// <returns>Duplicate.</returns>
    public object Clone()
    {
        TextRunMetrics state = (TextRunMetrics)MemberwiseClone();
        state.Sequence = Sequence.Copy();
        return state;
    }
    #endregion

    #region for Property Accessors
    /// <summary>
    /// Internal property accessor.
    /// </summary>
    // The names other copies' callers give these members.
    internal float Size { get { return FontSize; } set { FontSize = value; } }
    internal string Name { get { return FontFamily; } set { FontFamily = value; } }
    internal string PostScriptName { get { return DisplayText; } set { DisplayText = value; } }
    // The head table's macStyle: the third short, as the copies' StyleFlags (015 FontMetrics4) and Stretch (024 TextLayoutInfo).
    internal short StyleFlags { get { return OffsetY; } set { OffsetY = value; } }
    internal float uzj { get { return Ascent; } }
    internal float uzs { get { return FontSize; } }
    internal float GetHeight(PdfStringFormat format) { return GetLineHeight(format); }
    internal float ᜃ(PdfStringFormat format) { return GetScaledFontSize(format); }

    internal IntSequence GetWidths()
    {
        return sequence;
    }

    internal void SetWidths(IntSequence value)
    {
        sequence = value;
    }

    public IntSequence Sequence
    {
        get
        {
            return sequence;
        }
        set
        {
            sequence = value;
        }
    }
    #endregion
}
