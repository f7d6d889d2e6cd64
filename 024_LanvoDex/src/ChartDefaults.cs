/*
 * Holds a chart's style and its title, subtitle and footer text, all empty by default, plus a
 * shared 500-by-500 default size.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartDefaults
{
	public static float DefaultWidth;

	public static float DefaultHeight;

	public ChartStyle2 Style;

	public string Title = "";

	public string Subtitle = "";

	public string Footer = "";

	static ChartDefaults()
	{
		DefaultWidth = 500f;
		DefaultHeight = 500f;
	}
}
