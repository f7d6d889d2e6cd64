/*
 * Forms the common base of all chart plots: every setting, the series list included, sits in one
 * ChartAttributes bag keyed by DmlChartAttrs, and subclasses add typed accessors over that same
 * bag. Axis ids arrive through AddAxisId in call order and are later resolved against the plot
 * area given by SetPlotArea. BuildDataPoints turns stacked values into running sums, and the
 * render methods forward to a renderer that ChartFactory2 builds on first use and then keeps.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal abstract class ChartBase
{
	/// <summary>
	/// HasAxes and Is3DChart both switch on this value, so a new chart type must be added to those
	/// switches too, or both report false for it.
	/// </summary>
	internal abstract DmlChartType GetChartType();
	internal bool GetVaryColors()
	{
		return (bool)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.VaryColors);
	}
	internal void SetVaryColors(bool value)
	{
		GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.VaryColors, value);
	}
	internal DataLabels GetDataLabels()
	{
		return (DataLabels)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DLbls);
	}
	internal void SetDataLabels(DataLabels value)
	{
		GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DLbls, value);
	}
	internal ChartAttributes GetAttributes()
	{
		return attributes;
	}
	/// <summary>
	/// Created with the object and never replaced, so every getter and setter here and in
	/// subclasses works on the same instance.
	/// </summary>
	private readonly ChartAttributes attributes = new ChartAttributes();
	private ChartLayoutEngine2 plotArea;
	private int axisCount = 0;
	internal ChartLayoutEngine2 GetPlotArea()
	{
		return plotArea;
	}
	/// <summary>
	/// A negative value means not yet computed; once computed with at least one series the result
	/// is kept, and AddSeries does not reset it.
	/// </summary>
	private int maxPointCount = -1;
	/// <summary>
	/// Indexes the list directly, so with no series the ArrayList throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	internal ChartSeries GetFirstSeries()
	{
		return (ChartSeries)GetSeries()[0];
	}
	internal System.Collections.ArrayList GetSeries()
	{
		return (System.Collections.ArrayList)attributes.GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Series);
	}
	private ChartRendererBase renderer;
	internal bool HasAxes()
	{
		switch (GetChartType())
		{
		case DmlChartType.AreaChart:
		case DmlChartType.Area3DChart:
		case DmlChartType.LineChart:
		case DmlChartType.Line3DChart:
		case DmlChartType.StockChart:
		case DmlChartType.RadarChart:
		case DmlChartType.ScatterChart:
		case DmlChartType.BarChart:
		case DmlChartType.Bar3DChart:
		case DmlChartType.SurfaceChart:
		case DmlChartType.Surface3DChart:
		case DmlChartType.BubbleChart:
			return true;
		case DmlChartType.PieChart:
		case DmlChartType.Pie3DChart:
		case DmlChartType.DoughnutChart:
		case DmlChartType.OfPieChart:
			return false;
		}
		return false;
	}
	/// <summary>
	/// Takes the largest point count over all series, e.g. counts 3, 5 and 4 move the maximum from
	/// -1 to 3, 5, 5 and give 5. With no series it stays -1 and is recomputed on every call.
	/// </summary>
	internal int GetMaxPointCount()
	{
		if (maxPointCount < 0)
		{
			foreach (ChartSeries series in GetSeries())
			{
				maxPointCount = Math.Max(maxPointCount, series.GetPointCount());
			}
		}
		return maxPointCount;
	}
	private ChartRendererBase GetRenderer()
	{
		if (renderer == null)
		{
			renderer = ChartFactory2.CreateChart(this);
		}
		return renderer;
	}
	internal bool Is3DChart()
	{
		switch (GetChartType())
		{
		case DmlChartType.Area3DChart:
		case DmlChartType.Line3DChart:
		case DmlChartType.Pie3DChart:
		case DmlChartType.Bar3DChart:
		case DmlChartType.SurfaceChart:
		case DmlChartType.Surface3DChart:
			return true;
		case DmlChartType.AreaChart:
		case DmlChartType.LineChart:
		case DmlChartType.StockChart:
		case DmlChartType.RadarChart:
		case DmlChartType.ScatterChart:
		case DmlChartType.PieChart:
		case DmlChartType.DoughnutChart:
		case DmlChartType.BarChart:
		case DmlChartType.OfPieChart:
		case DmlChartType.BubbleChart:
			return false;
		}
		return false;
	}
	/// <summary>
	/// The first id goes to AxIdX, the second to AxIdY, and the third and fourth both to AxIdZ, the
	/// fourth overwriting the third. A fifth call throws before the counter moves.
	/// </summary>
	internal void AddAxisId(int axisId)
	{
		switch (axisCount)
		{
		case 0:
			attributes.SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX, axisId);
			break;
		case 1:
			attributes.SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY, axisId);
			break;
		case 2:
			attributes.SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ, axisId);
			break;
		case 3:
			attributes.SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ, axisId);
			break;
		default:
			throw new ArgumentException("Only 3 axis are currently supported with this chart type");
		}
		axisCount++;
	}
	internal void SetPlotArea(ChartLayoutEngine2 value)
	{
		plotArea = value;
	}
	internal void AddSeries(ChartSeries series)
	{
		series.SetChart(this);
		GetSeries().Add(series);
	}
	/// <summary>
	/// Does nothing unless there is a series and grouping is Stacked or PercentStacked; this also
	/// keeps GetMaxPointCount from returning -1 for the array size below.
	/// </summary>
	internal void BuildDataPoints()
	{
		if (GetSeries().Count == 0)
		{
			return;
		}
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping grouping = (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping);
		switch (grouping)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked:
			break;
		default:
			return;
		}
		bool isPercent = grouping == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked;
		// Indexed by point position and used only as the divisor in percent mode.
		float[] totals = ChartFormatHelper.GetSeriesValues(this);
		float[] sums = new float[GetMaxPointCount()];
		IEnumerator enumerator = GetSeries().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ChartSeries series = (ChartSeries)enumerator.Current;
				ChartDataReference values = series.GetValues();
				// A series whose cache isn't numeric is skipped whole and adds nothing to the
				// running sums.
				if (values.GetCache().GetValueType() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric)
				{
					continue;
				}
				// Runs to the longest series' length, so a missing or non-numeric point adds 0 yet
				// still gets a cumulative point written. For example, series [2, 3] then [4, 1]
				// give sums [2, 3] and then [6, 4]; in percent mode, a running sum of 2 against a
				// total of 8 becomes 0.25.
				for (int i = 0; i < GetMaxPointCount(); i++)
				{
					DataPoint point = values.GetPoint(i);
					bool isNumeric = false;
					if (point != null)
					{
						isNumeric = point.GetValueType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric;
					}
					// Carries over the original format code so the cumulative value keeps the
					// point's number format; missing points get none.
					string formatCode = isNumeric ? ((DataValue)point).GetFormatCode() : null;
					sums[i] += (isNumeric ? point.GetNumericValue() : 0f);
					float number = isPercent ? (sums[i] / totals[i]) : sums[i];
					values.GetCache().AddPoint(new DataValue(i, (double)number, formatCode));
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
	/// <summary>
	/// True only with exactly one series whose options are enabled; the count check runs first, so
	/// GetFirstSeries never sees an empty list here.
	/// </summary>
	internal virtual bool HasSingleSeries()
	{
		return GetSeries().Count == 1 && GetFirstSeries().GetOptions().IsEnabled();
	}
	/// <summary>
	/// Every render call goes through GetRenderer, so whichever runs first creates the renderer
	/// from the chart's state at that moment.
	/// </summary>
	internal void BeginRender(IPlaneLayout layout, ChartContext context)
	{
		GetRenderer().BeginRender(layout, context);
	}
	internal void RenderAll(GroupContext group, ChartContext context)
	{
		GetRenderer().RenderAll(group, context);
	}
	internal void Render(ChartContext context)
	{
		GetRenderer().Render(context);
	}
}
