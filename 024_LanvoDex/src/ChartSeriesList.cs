/// <summary>
/// Adds one color entry resolved from the context palette, then looks up per-index color modifiers
/// through AddSeries using the context theme's colors.
/// </summary>
internal class ChartSeriesList : ChartDataSeries
{
	public ChartSeriesList(RenderContext3 context)
		: base(context)
	{
		AddSeries(new ColorMapEntry(ColorTable.Resolve(context.Palette()), (OutlineStyle)null, (FillStyle)null));
	}

	internal override ColorModifier GetColorModifier(int index)
	{
		return AddSeries(index, Context().Theme().Colors());
	}
}
