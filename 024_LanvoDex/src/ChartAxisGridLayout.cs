/*
 * Layout helper that, when built, hands jgw a ChartSeriesLayout made from the context's series
 * count, then answers both overridden index lookups through the jgw overload.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartAxisGridLayout : FillStyle2
{
	public ChartAxisGridLayout(ChartContext3 A_0, bool A_1)
		: base(A_0)
	{
		// The bool argument only reaches CreateRecord.
		jgw( new ChartSeriesLayout( ThemeCatalog.GetVariant( A_0.SeriesCount() ), ThemeCatalog.CreateRecord( A_0.SeriesCount(), A_1 ), ThemeCatalog.GetSlot( A_0.SeriesCount() ) ) );
	}

	internal override INodeCollection __n5feceb66ffc86f38d952786c(int A_0)
	{
		return jgw( A_0, jgv().ahnt().afad() );
	}

	internal override INodeCollection GetMinorTicks(int A_0)
	{
		return jgw( A_0, jgv().ahnu().afad() );
	}
}
