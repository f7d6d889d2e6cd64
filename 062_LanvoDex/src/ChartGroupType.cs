/*
 * Describes a stock chart group. Each accessor passes a DmlChartAttrs key through ᜑ().ᜀ and casts
 * the result to the expected type, so a stored value of another type throws InvalidCastException.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartGroupType : sprᷯ, IAxisProvider
{
	internal override DmlChartType ChartKind()
	{
		return DmlChartType.StockChart;
	}

	internal SeriesStyle DropLines()
	{
		return (SeriesStyle)this.ᜑ().ᜀ(DmlChartAttrs.DropLines);
	}

	internal bool HasDropLines()
	{
		return (bool)this.ᜑ().ᜀ(DmlChartAttrs.IsDropLinesVisible);
	}

	internal SeriesStyle HiLowLines()
	{
		return (SeriesStyle)this.ᜑ().ᜀ(DmlChartAttrs.HiLowLines);
	}

	internal ChartLayout UpDownBars()
	{
		return (ChartLayout)this.ᜑ().ᜀ(DmlChartAttrs.UpDownBars);
	}

	public sprṌ PrimaryAxisId()
	{
		// The stored axis id is unboxed as int, then resolved through did().ᜀ;
		// IAxisProvider.PrimaryAxis forwards here.
		return did().ᜀ((int)this.ᜑ().ᜀ(DmlChartAttrs.AxIdX));
	}

	sprṌ IAxisProvider.PrimaryAxis()
	{
		return this.PrimaryAxisId();
	}

	public sprṌ SecondaryAxisId()
	{
		return did().ᜀ((int)this.ᜑ().ᜀ(DmlChartAttrs.AxIdY));
	}
}
