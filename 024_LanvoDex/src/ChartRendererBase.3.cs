/*
 * Base for chart renderers that turns a chart model's series into chart elements on a render
 * target. Initialize builds the SegmentWriter from the style and chart before calling the
 * subclass's InitializeCore. RenderSeriesElements adds one element per category of the first
 * series when target.apru() is true, otherwise one per series, and then hands off to
 * ChartRenderer.akhw. Line and stock charts draw drop lines or high-low lines from a synthesized
 * high and low series, which are computed once from all series on first use and cached.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal abstract class ChartRendererBase
{
	/// <summary>
	/// Filled together with lowSeries by ComputeHighLowSeries on first access to either accessor;
	/// both stay null until then.
	/// </summary>
	private ChartSeries highSeries;

	private ChartSeries lowSeries;

	private readonly ChartModel chart;

	private SegmentWriter segmentWriter;

	private ChartHelper helper;

	protected abstract void InitializeCore(ChartContext context, ChartStyle style);

	/// <summary>
	/// SeriesItem objects added through AddSeriesItem, which skips nulls; UpdateSeriesItems calls
	/// apsi() on each of them.
	/// </summary>
	protected ArrayList series = new ArrayList();

	internal ChartRendererBase(ChartModel chart)
	{
		this.chart = chart;
	}

	internal void Initialize(ChartContext context, ChartStyle style)
	{
		// Created before InitializeCore runs, so an override that calls SegmentWriter() during
		// setup gets this writer and not null.
		segmentWriter = new SegmentWriter(style, chart, context.__n4a44dc15364204a80fe80e90());
		InitializeCore(context, style);
	}

	internal void RenderSeriesElements(RenderTarget target, ChartStyle style)
	{
		if (target.apru())
		{
			RenderPointSeries(target, style);
		}
		else
		{
			RenderAllSeries(target, style);
		}
		ChartRenderer.akhw(chart, target, style);
	}

	internal void UpdateSeriesItems(ChartStyle style)
	{
		foreach (SeriesItem item in series)
		{
			item.apsi();
		}
	}

	protected virtual void RenderPointSeries(RenderTarget target, ChartStyle style)
	{
		// Needs at least one series; only the first is drawn, with one element per category index,
		// named by that category's text.
		ChartSeries firstSeries = (ChartSeries)chart.ina()[0];
		string[] array = GetCategoryNames(chart, firstSeries);
		for (int i = 0; i < array.Length; i++)
		{
			AddSeriesElement(target, style, firstSeries.apts(), firstSeries.apuj().rao(i), array[i]);
		}
	}

	protected virtual void RenderAllSeries(RenderTarget target, ChartStyle style)
	{
		// In reversed order the last series in chart.ina() is added to the target first.
		if (ShouldRenderInReverse())
		{
			for (int num = chart.ina().Count - 1; num >= 0; num--)
			{
				ChartSeries current = (ChartSeries)chart.ina()[num];
				AddSeriesElement(target, style, current.apts(), current.apui(), current.apuk());
			}
			return;
		}
		foreach (ChartSeries item in chart.ina())
		{
			AddSeriesElement(target, style, item.apts(), item.apui(), item.apuk());
		}
	}

	private static void AddSeriesElement(RenderTarget target, ChartStyle style, int seriesIndex, IGeometry geometry, string name)
	{
		// The element is built from the series index, its geometry, the style and
		// target.aprp().acyb(), then registered on the target under the given name.
		ChartElement obj = ChartShapeFactory.vza(seriesIndex, geometry, target.aprp().acyb(), style);
		target.aprk(obj, name);
	}

	protected void DrawDropLines(PointF[] points, PointF origin, ChartStyle style, ChartElement element)
	{
		// Only 3D line and 3D area charts get drop lines here; for any other type the element is
		// left unchanged.
		if (chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Line3DChart || chart.__n5feceb66ffc86f38d952786c() == DmlChartType.Area3DChart)
		{
			AxisLabelStyle lineStyle = (AxisLabelStyle)chart.inh().ampi(DmlChartAttrs.DropLines);
			PointF[] array = points;
			for (int i = 0; i < array.Length; i++)
			{
				PointF pointF = array[i];
				// The end point keeps the data point's X and takes the origin's Y, e.g. point
				// (40,10) with origin Y 200 gives a vertical line to (40,200).
				PointF pointF2 = new PointF(pointF.X, origin.Y);
				DrawLine(pointF, pointF2, lineStyle, style, element);
			}
		}
	}

	protected void RenderLineSeries(CartesianPlaneRenderer plane, ChartStyle style)
	{
		// Drop lines are drawn for the chart type whose value is 0, for line charts and for stock
		// charts.
		if ((int)chart.__n5feceb66ffc86f38d952786c() == 0 || chart.__n5feceb66ffc86f38d952786c() == DmlChartType.LineChart || chart.__n5feceb66ffc86f38d952786c() == DmlChartType.StockChart)
		{
			DrawLines(plane, style, true);
		}
	}

	protected void RenderLineChart(CartesianPlaneRenderer plane, ChartStyle style)
	{
		// High-low lines are drawn only for line and stock charts.
		if (chart.__n5feceb66ffc86f38d952786c() == DmlChartType.LineChart || chart.__n5feceb66ffc86f38d952786c() == DmlChartType.StockChart)
		{
			DrawLines(plane, style, false);
		}
	}

	private void DrawLines(CartesianPlaneRenderer plane, ChartStyle style, bool dropLines)
	{
		PointF origin = plane.__n73475cb40a568e8da8a045ce();
		AxisLabelStyle lineStyle = dropLines
			? (AxisLabelStyle)chart.inh().ampi(DmlChartAttrs.DropLines)
			: (AxisLabelStyle)chart.inh().ampi(DmlChartAttrs.HiLowLines);
		// Walks chart.inj() category indices and skips any index where the category, the high
		// point or the low point is missing.
		for (int i = 0; i < chart.inj(); i++)
		{
			ChartPoint category = HighSeries().aptz().asmq(i);
			ChartPoint high = HighSeries().apua().asmq(i);
			ChartPoint low = LowSeries().apua().asmq(i);
			if (category == null || high == null || low == null)
			{
				continue;
			}
			PointF pointF = plane.__n3d914f9348c9cc0ff8a79716(category.wan(), high.wan());
			PointF pointF2 = plane.__n3d914f9348c9cc0ff8a79716(category.wan(), low.wan());
			// With high at (40,10), low at (40,60) and origin Y 200, drop lines run
			// (40,10)-(40,200) and (40,60)-(40,200); otherwise one line (40,10)-(40,60) joins high
			// and low.
			if (dropLines)
			{
				PointF pointF3 = new PointF(pointF.X, origin.Y);
				DrawLine(pointF, pointF3, lineStyle, style, style.agsr());
				DrawLine(pointF2, pointF3, lineStyle, style, style.agsr());
			}
			else
			{
				DrawLine(pointF, pointF2, lineStyle, style, style.agsr());
			}
		}
	}

	private static void DrawLine(PointF start, PointF end, AxisLabelStyle lineStyle, ChartStyle style, ChartElement element)
	{
		Canvas2 line = Canvas2.__n5ef6fdf32513aa7cd11f72be(start, end);
		// The line's format comes from the chosen line style together with the font settings from
		// style.agss().ofe().
		line.iha(ChartCalculator.aifm(lineStyle, (ChartFontSettings)style.agss().ofe(), 0));
		element.igr(line);
	}

	internal static string[] GetCategoryNames(ChartModel model, ChartSeries chartSeries)
	{
		// The array length is the series' apuc() count, and each entry is the text of the category
		// point at that index.
		string[] array = new string[chartSeries.apuc()];
		for (int i = 0; i < chartSeries.apuc(); i++)
		{
			array[i] = chartSeries.aptz().asmq(i).__n6b86b273ff34fce19d6b804e();
		}
		return array;
	}

	internal void AddSeriesItem(SeriesItem item)
	{
		if (item != null)
		{
			series.Add(item);
		}
	}

	internal void AddSeriesItems(SeriesItem[] items)
	{
		SeriesItem[] array = items;
		for (int i = 0; i < array.Length; i++)
		{
			SeriesItem item = array[i];
			AddSeriesItem(item);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected ChartHelper Helper()
	{
		// Created on first request and reused on every later call.
		if (helper == null)
		{
			helper = new ChartHelper(chart);
		}
		return helper;
	}

	private void ComputeHighLowSeries()
	{
		// Both synthesized series start with category and value data built from the first series'
		// collections and are then filled from every series index by index.
		ChartSeries firstSeries = (ChartSeries)chart.ina()[0];
		highSeries = new ChartSeries();
		highSeries.aptz().asmq(new DataValue(firstSeries.aptz().asmq().agus(), false));
		highSeries.apua().asmq(new DataValue(firstSeries.apua().asmq().agus(), false));
		lowSeries = new ChartSeries();
		lowSeries.aptz().asmq(new DataValue(firstSeries.aptz().asmq().agus(), false));
		lowSeries.apua().asmq(new DataValue(firstSeries.apua().asmq().agus(), false));
		foreach (ChartSeries item in chart.ina())
		{
			for (int i = 0; i < chart.inj(); i++)
			{
				ChartPoint category = item.aptz().asmq(i);
				if (category != null)
				{
					// Categories from every series are passed to both synthesized series.
					highSeries.aptz().asmq().agup(category);
					lowSeries.aptz().asmq().agup(category);
				}
				ChartPoint value = item.apua().asmq(i);
				if (value == null)
				{
					continue;
				}
				// The low series takes the value when it has none at this index or its current
				// value is larger; the high series takes it when it has none or its current value
				// is smaller.
				ChartPoint currentLow = lowSeries.apua().asmq(i);
				if (currentLow == null || currentLow.wan() > value.wan())
				{
					lowSeries.apua().asmq().agup(value);
				}
				ChartPoint currentHigh = highSeries.apua().asmq(i);
				if (currentHigh == null || currentHigh.wan() < value.wan())
				{
					highSeries.apua().asmq().agup(value);
				}
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected virtual ChartSeries HighSeries()
	{
		// Either accessor computes both series, so a later call to the other one reuses the cached
		// result.
		if (highSeries == null)
		{
			ComputeHighLowSeries();
		}
		return highSeries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected virtual ChartSeries LowSeries()
	{
		if (lowSeries == null)
		{
			ComputeHighLowSeries();
		}
		return lowSeries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool ShouldRenderInReverse()
	{
		// Reverse order needs chart.ini() true, the axis's ugr() true, its ugx() false and
		// ChartCalculator.aifm(chart) false; a failed check keeps the normal order.
		if (!chart.ini())
		{
			return false;
		}
		ChartAxis axis = ((ChartPlaneSource)chart).__nd4735e3a265e16eee03f5971();
		if (!axis.ugr())
		{
			return false;
		}
		if (axis.ugx())
		{
			return false;
		}
		return !ChartCalculator.aifm(chart);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected SegmentWriter SegmentWriter()
	{
		// Null until Initialize has run.
		return segmentWriter;
	}
}
