/*
 * Supplies the default solid fill for a chart element: a static table, filled once, maps chart
 * style indices to theme-color fills tinted through PercentToTint, and each new instance looks up
 * its context's style index and applies that entry.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using LanvoDex.General.Paper.Drawing.Rendering.Rtf.Support.Drawing.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Rtf.Support.Drawing.Dml.Chart;
using LanvoDex.General.Paper.Drawing.Rendering.Rtf.Support.Drawing.Font;

internal class DefaultChartFillStyle : FillStyle
{
	private static readonly ColorDictionary styleEntries;

	static DefaultChartFillStyle()
	{
		styleEntries = new ColorDictionary();
		styleEntries.AddEntry(1, new StyleEntry(null, new ColorFill(0, ThemeColor.Background1, ThemeColorPalettes.PercentToTint(20.0)), null));
		styleEntries.AddEntry(33, new StyleEntry(null, new ColorFill(0, ThemeColor.Dark1, ThemeColorPalettes.PercentToTint(20.0)), null));
		for (int i = 0; i < ThemeColorPalettes.AccentColors.Length; i++)
		{
			// Accent colors take consecutive indices starting at 35, in the order of the
			// AccentColors array.
			styleEntries.AddEntry(35 + i, new StyleEntry(null, new ColorFill(0, ThemeColorPalettes.AccentColors[i], ThemeColorPalettes.PercentToTint(20.0)), null));
		}
		styleEntries.AddEntry(41, new StyleEntry(null, new ColorFill(0, ThemeColor.Dark1, ThemeColorPalettes.PercentToTint(95.0)), null));
	}

	public DefaultChartFillStyle(ChartContext context) : base(context)
	{
		ApplyEntry(styleEntries.GetEntry(context.StyleIndex()));
	}
}
