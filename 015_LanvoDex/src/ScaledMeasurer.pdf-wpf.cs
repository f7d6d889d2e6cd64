/*
 * Measures text tokens with the font metrics of each token's owner. Widths are scaled by a fixed
 * factor, and MeasureHeight returns the extra width per counted code.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
internal class ScaledMeasurer : IMeasurable
{
	private readonly double scale;
	public ScaledMeasurer(double scaleFactor)
	{
		scale = scaleFactor;
	}
	public double MeasureWidth(TextTokenBase token)
	{
		string str = token.ToString();
		ScaledFont fontMetrics = token.Owner.Data().Alignment();
		double width = fontMetrics.MeasureWidth(str);
		return width * scale;
	}

	public double MeasureHeight(TextTokenBase token)
	{
		string text = token.ToString();
		// Empty text returns zero before any division by the code count.
		if (!DataUtilities.IsNonEmpty(text))
		{
			return 0.0;
		}
		ScaledFont fontMetrics = token.Owner.Data().Alignment();
		double width = fontMetrics.MeasureWidth(text);
		int count = TextCodeEnumerator.CountCodes(text);
		// Example: width 40, scale 1.5 and 4 codes give 40 * 0.5 / 4 = 5.
		return width * (scale - 1.0) / count;
	}
}
