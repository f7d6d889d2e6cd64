// Written from its caller (SeriesRenderer.DrawSeriesLegend, the trendline label): the equation's coefficients as the label
// shows them. The caller writes each sign itself (it tests values[i] < 0 and skips coefficients of 1), so each one is
// formatted without its sign, in the label's number format (the one the R-squared value beside it takes), or in the
// general format when the label has none.
using System;

internal partial struct SeriesRenderer
{
	private static string[] FormatCoefficients(PagePreview chart, double[] values, DrawingItem trendline)
	{
		string format = trendline.Content.GetText();
		string[] result = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			result[i] = NumberFormatter.FormatWithContext(chart.RendererHost(), Math.Abs(values[i]), format);
		}
		return result;
	}
}
