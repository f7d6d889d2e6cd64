/*
 * Gives chart series markers a colour scheme built from three context-derived defaults and a
 * marker shape that cycles through a fixed list of nine styles. Both format overrides pass the
 * index to SelectFormat together with a list taken from the data source.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class MarkerSeriesRenderer : SeriesBase
{
	private static readonly MarkerStyle[] markerStyles;

	public MarkerSeriesRenderer(RenderContext context)
		: base(context)
	{
		DataSource(new ColorSchemeEntry(StyleDefaults.waw(context.agub()), StyleDefaults.wau(context.agub(), false), StyleDefaults.wax(context.agub())));
	}

	internal override ColorModifier __n5feceb66ffc86f38d952786c(int index)
	{
		return SelectFormat(index, DataSource().agvl().aeig());
	}

	internal override ColorModifier CreateCategoryPoint(int index)
	{
		return SelectFormat(index, DataSource().agvm().aeig());
	}

	/// <summary>
	/// Wraps the index modulo 9, so index 10 gives position 1 (Square) and index 9 restarts at
	/// Diamond; a negative index leaves a negative remainder, so callers must pass zero or more.
	/// </summary>
	internal MarkerStyle GetMarkerStyle(int index)
	{
		int position = index % 9;
		return markerStyles[position];
	}

	static MarkerSeriesRenderer()
	{
		markerStyles = new MarkerStyle[9]
		{
			MarkerStyle.Diamond,
			MarkerStyle.Square,
			MarkerStyle.Triangle,
			MarkerStyle.X,
			MarkerStyle.Star,
			MarkerStyle.Circle,
			MarkerStyle.Plus,
			MarkerStyle.Dot,
			MarkerStyle.Dash
		};
	}
}
