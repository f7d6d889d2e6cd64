// Written from its caller (ChartRenderer4.RenderDataLabels, the trendline label): the equation's coefficients as the label
// shows them. The caller writes each sign itself (it tests values[i] < 0 and skips coefficients of 1), so each one is
// formatted without its sign, in the label's number format (the one the R-squared value beside it takes), or in the
// general format when the label has none.
using System;

internal partial struct ChartRenderer4
{
	private static string[] FormatCoefficients(ChartView chart, double[] values, PageView trendline)
	{
		string format = trendline.GetRenderer().GetSeparator();
		string[] result = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			result[i] = NumberFormatter.FormatWithContext(chart.RendererHost(), Math.Abs(values[i]), format);
		}
		return result;
	}
}
