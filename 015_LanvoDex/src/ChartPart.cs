/*
 * Gives each chart part a theme taken from a shared table, chosen by the context's series count.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Format;
using LanvoDex.General.Paper.Drawing.Rendering.Shape;
using LanvoDex.General.Paper.Drawing.Rendering.Shape.Format;

internal class ChartPart : ShapeStyleBase
{
	private static readonly ChartItemTable themeTable;

	static ChartPart()
	{
		themeTable = new ChartItemTable();
		// Only slot 1 is filled, so any series count from 1 to 48 falls back to this entry, and
		// other counts throw ArgumentException.
		themeTable[1] = new ChartReferences((ScaledThemeColorGroup)null, (ThemeColorGroup)null, (DefaultThemeColorGroup)null);
	}

	public ChartPart(ChartRenderContext context)
		: base(context)
	{
		Theme(themeTable[context.SeriesCount()]);
	}
}
