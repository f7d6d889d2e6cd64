/*
 * Measures text with the font reached through the item and scales the result by a fixed factor,
 * returning either the total scaled width or the extra spacing per code point.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing;

internal class ScaleCalculator : ValueCalculatorBase
{
    private readonly double scaleFactor;

    public ScaleCalculator(double scaleFactor)
    {
        this.scaleFactor = scaleFactor;
    }

    public double MeasureScaledWidth(MeasuredItem item)
    {
        string text = item.ToString();
        FontMetrics2 metafileFont = item.uaq().__nd4735e3a265e16eee03f5971().__n7902699be42c8a8e46fbbb45();
        double num = metafileFont.MeasureString(text);
        return num *= scaleFactor;
    }

    /// <summary>
    /// Spreads the width gained by scaling evenly over the code points. Width 100, factor 1.2 and 5
    /// code points give 100 * 0.2 / 5 = 4. Empty text returns 0 before the division.
    /// </summary>
    public double MeasureSpacing(MeasuredItem item)
    {
        string text = item.ToString();
        if (!CommonHelpers.IsNotEmpty(text))
        {
            return 0.0;
        }
        FontMetrics2 metafileFont = item.uaq().__nd4735e3a265e16eee03f5971().__n7902699be42c8a8e46fbbb45();
        double num = metafileFont.MeasureString(text);
        int num2 = CodePointEnumerable.CountCodePoints(text);
        return num * (scaleFactor - 1.0) / (double)num2;
    }
}
