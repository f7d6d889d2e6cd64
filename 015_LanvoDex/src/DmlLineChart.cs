/*
 * Describes a line chart as named attributes kept in the base attribute store. Each property reads
 * or writes its own key. Grouping, ShowMarker and Smooth can be set here; the rest are read-only.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DmlLineChart : ChartBase, IAxisProvider
{
	internal override DmlChartType ChartType
	{
		get
		{
			return DmlChartType.LineChart;
		}
	}

	/// <summary>
	/// Each getter casts the stored object, so a missing or mistyped attribute fails at the cast.
	/// </summary>
	internal ChartLines DropLines => (ChartLines)GetAttribute(DmlChartAttrs.DropLines);

	internal bool IsDropLinesVisible => (bool)GetAttribute(DmlChartAttrs.IsDropLinesVisible);

	internal Grouping Grouping
	{
		get
		{
			return (Grouping)GetAttribute(DmlChartAttrs.Grouping);
		}
		set
		{
			SetAttribute(DmlChartAttrs.Grouping, value);
		}
	}

	internal ChartLines HiLowLines => (ChartLines)GetAttribute(DmlChartAttrs.HiLowLines);

	internal bool IsHiLowLinesVisible => (bool)GetAttribute(DmlChartAttrs.IsHiLowLinesVisible);

	internal bool ShowMarker
	{
		get
		{
			return (bool)GetAttribute(DmlChartAttrs.ShowMarker);
		}
		set
		{
			SetAttribute(DmlChartAttrs.ShowMarker, value);
		}
	}

	internal bool Smooth
	{
		get
		{
			return (bool)GetAttribute(DmlChartAttrs.Smooth);
		}
		set
		{
			SetAttribute(DmlChartAttrs.Smooth, value);
		}
	}

	internal DmlUpDownBars UpDownBars => (DmlUpDownBars)GetAttribute(DmlChartAttrs.UpDownBars);

	/// <summary>
	/// The attribute holds only an axis id. The axis object is looked up in AxisCollection on each
	/// read, so changing the id changes which axis comes back.
	/// </summary>
	public ChartAxis AxisX => AxisCollection.GetAxis((int)GetAttribute(DmlChartAttrs.AxIdX));

	public ChartAxis AxisY => AxisCollection.GetAxis((int)GetAttribute(DmlChartAttrs.AxIdY));
}
