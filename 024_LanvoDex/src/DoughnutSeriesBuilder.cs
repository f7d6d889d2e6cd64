/*
 * Derives from FillStyle. The constructor passes jgq one StyleEntry built from the parent page,
 * with null fill and transform, and CreateAxis forwards the pie index to jgq.
 */
using LanvoDex;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class DoughnutSeriesBuilder : FillStyle
{
	internal override ChartAxis2 CreateAxis(int pieIndex)
	{
		return jgq(pieIndex, jgp().ahnf().aezv());
	}

	public DoughnutSeriesBuilder(ChartContext parentPage)
		: base(parentPage)
	{
		jgq(new StyleEntry(ChartAxisFactory.wsm(parentPage.ahlv()), (ColorFill)null, (ColorTransform)null));
	}
}
