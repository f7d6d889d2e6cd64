/*
 * Draws the parts of a chart group that several chart kinds share, and collects the group's legend
 * entries and data labels. ChartGroupBase keeps the chart, a list of data labels that
 * RefreshEntries later tells to attach their content, a renderer built on first use, and a high
 * and a low series built on first use from all series of the chart. Render adds legend keys either
 * one per category of the first series or one per series, and subclasses can replace both paths.
 * ScatterChartGroup draws lines and markers according to the scatter style, and PieChartModel
 * keeps the first slice angle in the chart attributes.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Subclasses implement Draw and may override the legend paths and the extreme series; the
/// constructor only stores the chart, and everything else is built lazily.
/// </summary>
internal abstract class ChartGroupBase
{
	private readonly ChartBase chart;

	/// <summary>
	/// Holds only DataLabel2 objects: AddEntry drops nulls, and RefreshEntries casts each item back
	/// to DataLabel2.
	/// </summary>
	private readonly ArrayList entries = new ArrayList();

	/// <summary>
	/// Created on the first call to Axes and reused by every later call.
	/// </summary>
	private ChartSeriesRenderer renderer;

	/// <summary>
	/// highSeries and lowSeries are built together by BuildExtremeSeries, so a null here means
	/// neither exists yet.
	/// </summary>
	private ChartSeries highSeries;

	private ChartSeries lowSeries;

	protected ChartSeriesRenderer Axes()
	{
		if (renderer == null)
		{
			renderer = new ChartSeriesRenderer(chart);
		}
		return renderer;
	}

	internal ChartGroupBase(ChartBase chart)
	{
		this.chart = chart;
	}

	internal abstract void Draw(ChartDrawContext drawContext, ChartContext context);

	/// <summary>
	/// The base version builds both extremes when the high series is still missing.
	/// </summary>
	protected virtual ChartSeries HighSeries()
	{
		if (highSeries == null)
		{
			BuildExtremeSeries();
		}
		return highSeries;
	}

	protected virtual ChartSeries LowSeries()
	{
		if (lowSeries == null)
		{
			BuildExtremeSeries();
		}
		return lowSeries;
	}

	/// <summary>
	/// When VaryColors is set, there is one legend key per category of the first series; otherwise
	/// there is one key per series.
	/// </summary>
	internal void Render(ChartSeriesData data, ChartContext context)
	{
		if (data.VaryColors())
		{
			RenderSeries(data, context);
		}
		else
		{
			RenderAllSeries(data, context);
		}
	}

	/// <summary>
	/// Each collected label attaches its content once per call, and an empty list does nothing.
	/// </summary>
	internal void RefreshEntries(ChartContext context)
	{
		// This is the manual form of foreach: the finally block disposes the enumerator when it
		// implements IDisposable.
		IEnumerator enumerator = entries.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DataLabel2 label = (DataLabel2)enumerator.Current;
				label.AttachContent();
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
	/// Only the first series is read, so the chart needs at least one series; entry i pairs the
	/// point format of point i with formatted category i.
	/// </summary>
	protected virtual void RenderSeries(ChartSeriesData data, ChartContext context)
	{
		ChartSeries series = (ChartSeries)chart.Series()[0];
		string[] array = GetLabels(chart, series);
		for (int i = 0; i < array.Length; i++)
		{
			ContentStream key = CurveEmitter.CreateKey(series.Style(), series.PointFormats().Get(i), data.KeyBounds(), context);
			data.AddEntry(key, array[i]);
		}
	}

	protected virtual void RenderAllSeries(ChartSeriesData data, ChartContext context)
	{
		IEnumerator enumerator = chart.Series().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ChartSeries series = (ChartSeries)enumerator.Current;
				ContentStream key = CurveEmitter.CreateKey(series.Style(), series.Format(), data.KeyBounds(), context);
				data.AddEntry(key, series.Name());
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
	/// Area, line, 3-D line, stock and 3-D area charts get drop lines; any other type draws
	/// nothing.
	/// </summary>
	protected void RenderLineFamily(CartesianPlaneRenderer plane, ChartContext context)
	{
		switch (chart.ChartType())
		{
		case DmlChartType.AreaChart:
		case DmlChartType.LineChart:
		case DmlChartType.Line3DChart:
		case DmlChartType.StockChart:
		case DmlChartType.Area3DChart:
		{
			DrawVerticalLines(plane, context, true);
			break;
		}
		}
	}

	/// <summary>
	/// Line, 3-D line and stock charts get high-low lines; any other type draws nothing.
	/// </summary>
	protected void RenderAreaFamily(CartesianPlaneRenderer plane, ChartContext context)
	{
		switch (chart.ChartType())
		{
		case DmlChartType.LineChart:
		case DmlChartType.Line3DChart:
		case DmlChartType.StockChart:
		{
			DrawVerticalLines(plane, context, false);
			break;
		}
		}
	}

	/// <summary>
	/// Skips any category index where the category, high or low value is missing. Example: high
	/// maps to (40,10), low to (40,30), origin Y is 100; drop lines give (40,10)-(40,100) and
	/// (40,30)-(40,100), while high-low gives one line (40,10)-(40,30).
	/// </summary>
	private void DrawVerticalLines(CartesianPlaneRenderer plane, ChartContext context, bool dropLines)
	{
		PointF origin = plane.Origin();
		ChartLines lines;
		if (dropLines)
		{
			lines = (ChartLines)chart.Attributes().GetValue(DmlChartAttrs.DropLines);
		}
		else
		{
			lines = (ChartLines)chart.Attributes().GetValue(DmlChartAttrs.HiLowLines);
		}
		int num = 0;
		while (num < chart.CategoryCount())
		{
			DataValue category = HighSeries().Categories().Get(num);
			DataValue high = HighSeries().Values().Get(num);
			DataValue low = LowSeries().Values().Get(num);
			if (category != null && high != null && low != null)
			{
				PointF highPoint = plane.ToPoint(category.Value(), high.Value());
				PointF lowPoint = plane.ToPoint(category.Value(), low.Value());
				if (dropLines)
				{
					// Both drop lines end at the origin's Y but keep the high point's X, so they
					// run straight to the origin level.
					PointF basePoint = new PointF(highPoint.X, origin.Y);
					DrawLine(highPoint, basePoint, lines, context);
					DrawLine(lowPoint, basePoint, lines, context);
				}
				else
				{
					DrawLine(highPoint, lowPoint, lines, context);
				}
			}
			num++;
		}
	}

	/// <summary>
	/// Builds a straight path, outlines it with the given line settings and the chart style, and
	/// then adds it to the canvas.
	/// </summary>
	internal static void DrawLine(PointF start, PointF end, ChartLines lines, ChartContext context)
	{
		ShapePath path = ShapePath.FromLine(start, end);
		path.Outline(ShapeStyler.CreateOutline(lines, (ChartStyle)context.Chart().Style(), 0));
		context.Canvas().Add(path);
	}

	/// <summary>
	/// Returns one formatted category per point; a series with no points gives an empty array.
	/// </summary>
	internal static string[] GetLabels(ChartBase chart, ChartSeries series)
	{
		string[] array = new string[series.PointCount()];
		int num = 0;
		while (num < series.PointCount())
		{
			array[num] = ShapeStyler.FormatValue(series.Categories().Get(num));
			num++;
		}
		return array;
	}

	internal void AddEntry(DataLabel2 label)
	{
		if (label != null)
		{
			entries.Add(label);
		}
	}

	/// <summary>
	/// Null labels in the array are skipped by AddEntry, but a null array makes the foreach throw.
	/// </summary>
	internal void AddEntries(DataLabel2[] labels)
	{
		DataLabel2[] array = labels;
		foreach (DataLabel2 label in array)
		{
			AddEntry(label);
		}
	}

	/// <summary>
	/// Copies the first series' format codes into two new series. Then, for each series and
	/// category index, it adds each non-null category to both. It adds a value to the low series
	/// when that index has no low yet or the value is smaller, and to the high series when that
	/// index has no high yet or the value is larger.
	/// </summary>
	private void BuildExtremeSeries()
	{
		// Requires the chart to hold at least one series.
		ChartSeries first = (ChartSeries)chart.Series()[0];
		highSeries = new ChartSeries();
		highSeries.Categories().SetCache(new FillFormat(first.Categories().Cache().FormatCode(), false));
		highSeries.Values().SetCache(new FillFormat(first.Values().Cache().FormatCode(), false));
		lowSeries = new ChartSeries();
		lowSeries.Categories().SetCache(new FillFormat(first.Categories().Cache().FormatCode(), false));
		lowSeries.Values().SetCache(new FillFormat(first.Values().Cache().FormatCode(), false));
		IEnumerator enumerator = chart.Series().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ChartSeries series = (ChartSeries)enumerator.Current;
				for (int i = 0; i < chart.CategoryCount(); i++)
				{
					DataValue category = series.Categories().Get(i);
					if (category != null)
					{
						highSeries.Categories().Cache().Add(category);
						lowSeries.Categories().Cache().Add(category);
					}
					DataValue value = series.Values().Get(i);
					if (value == null)
					{
						continue;
					}
					DataValue low = lowSeries.Values().Get(i);
					if (low == null || low.Value() > value.Value())
					{
						lowSeries.Values().Cache().Add(value);
					}
					DataValue high = highSeries.Values().Get(i);
					if (high == null || high.Value() < value.Value())
					{
						highSeries.Values().Cache().Add(value);
					}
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
}
/// <summary>
/// The scatter style decides line, markers and smoothing, and the LineChartGroup helpers emit the
/// legend keys.
/// </summary>
internal class ScatterChartGroup : ChartGroupBase
{
	private readonly ScatterChart2 scatterChart;

	/// <summary>
	/// Every style except Marker and None draws a connecting line.
	/// </summary>
	private bool HasLine()
	{
		switch (scatterChart.Style())
		{
		case ScatterStyle.Marker:
		case ScatterStyle.None:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// Only LineMarker, Marker and SmoothMarker draw markers.
	/// </summary>
	private bool HasMarkers()
	{
		switch (scatterChart.Style())
		{
		case ScatterStyle.LineMarker:
		case ScatterStyle.Marker:
		case ScatterStyle.SmoothMarker:
			return true;
		default:
			return false;
		}
	}

	private bool IsSmooth()
	{
		switch (scatterChart.Style())
		{
		case ScatterStyle.Smooth:
		case ScatterStyle.SmoothMarker:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// For each series it renders the axes through the shared renderer, maps the series to points,
	/// strokes and then marks them, and keeps the labels for RefreshEntries. Axes rendering
	/// therefore runs once per series.
	/// </summary>
	internal override void Draw(ChartDrawContext drawContext, ChartContext context)
	{
		IEnumerator enumerator = scatterChart.Series().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ChartSeries series = (ChartSeries)enumerator.Current;
				Axes().Render(drawContext, context);
				PointF[] array = drawContext.GetPoints(series);
				if (HasLine())
				{
					LineChartGroup.StrokeCurve(array, context, series, false, IsSmooth());
				}
				if (HasMarkers())
				{
					LineChartGroup.DrawPoints(array, context, series);
				}
				DataLabel2[] labels = DataLabel2.CreateAll(series, scatterChart, context, array);
				AddEntries(labels);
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

	protected override void RenderSeries(ChartSeriesData data, ChartContext context)
	{
		LineChartGroup.EmitCategorySegments(scatterChart, HasMarkers(), data, context);
	}

	protected override void RenderAllSeries(ChartSeriesData data, ChartContext context)
	{
		LineChartGroup.EmitAllSegments(scatterChart, HasMarkers(), data, context);
	}

	public ScatterChartGroup(ChartBase chart)
		: base(chart)
	{
		// The cast throws InvalidCastException when the chart is not a ScatterChart2.
		scatterChart = (ScatterChart2)chart;
	}
}
internal class PieChartModel : ChartBase
{
	internal override DmlChartType GetChartType()
	{
		return DmlChartType.PieChart;
	}

	/// <summary>
	/// Unboxes the stored attribute, so the attribute must hold a boxed int.
	/// </summary>
	internal virtual int FirstSliceAngle()
	{
		return (int)Attributes().GetValue(DmlChartAttrs.FirstSliceAng);
	}

	internal virtual void FirstSliceAngle(int angle)
	{
		Attributes().SetValue(DmlChartAttrs.FirstSliceAng, angle);
	}
}
