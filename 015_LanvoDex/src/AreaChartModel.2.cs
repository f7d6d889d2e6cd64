/*
 * Stores and reads an area chart's settings as keyed entries in the inherited Attributes table,
 * and reports the AreaChart type; drop-line settings are read-only here.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class AreaChartModel : ChartModel, IOwnerRef
{
	public AreaChartModel()
	{
	}

	internal override DmlChartType ChartType
	{
		get
		{
			return DmlChartType.AreaChart;
		}
	}

	internal GdiObjectPair DropLines
	{
		get
		{
			return (GdiObjectPair)Attributes.GetValue( DmlChartAttrs.DropLines );
		}
	}

	internal bool DropLinesVisible
	{
		get
		{
			return (bool)Attributes.GetValue( DmlChartAttrs.IsDropLinesVisible );
		}
	}

	internal Grouping Grouping
	{
		get
		{
			return (Grouping)Attributes.GetValue( DmlChartAttrs.Grouping );
		}
		set
		{
			Attributes.SetValue( DmlChartAttrs.Grouping, value );
		}
	}

	public ChartAxis Owner
	{
		get
		{
			// Owner and ValueAxis are looked up in Axes on every read from the stored X or Y axis
			// id, so a changed id takes effect at once.
			return Axes.GetAxis( (int)Attributes.GetValue( DmlChartAttrs.AxIdX ) );
		}
	}

	public ChartAxis ValueAxis
	{
		get
		{
			return Axes.GetAxis( (int)Attributes.GetValue( DmlChartAttrs.AxIdY ) );
		}
	}
}
