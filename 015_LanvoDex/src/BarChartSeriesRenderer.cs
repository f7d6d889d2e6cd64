internal partial class BarChartSeriesRenderer : ChartRendererBase2
{
	public BarChartSeriesRenderer(ChartBase chart)
		: base(chart)
	{
		// The chart is kept as BarChart2 in lul, so a chart of any other type fails this cast.
		lul = (BarChart2)chart;
	}

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection Direction()
	{
		return lul.GetBarDirection();
	}

	internal override void Render(IChartPlane plane, RenderContext context)
	{
		// Stacked and PercentStacked share RenderStacked, and every other grouping is drawn
		// clustered. The plane must be a CartesianChartRenderer.
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping grouping = lul.GetGrouping();

		switch (grouping)
		{
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked:
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked:
				RenderStacked((CartesianChartRenderer)plane, context);
				break;

			default:
				RenderClustered((CartesianChartRenderer)plane, context);
				break;
		}

		// Runs only after every bar has been drawn and registered.
		GroupLayout().igj(plane, context);
	}

	private void RenderClustered(CartesianChartRenderer plane, RenderContext context)
	{
		// lum is the thickness of one bar. BarBounds reads it, so it must be set before any
		// DrawBar call.
		lum = plane.ComputeStep(lul.GetSeriesList().Count, lul.GetGapWidth());

		System.Drawing.PointF origin = plane.GetOrigin();

		for (int seriesIndex = 0; seriesIndex < lul.GetSeriesList().Count; seriesIndex++)
		{
			SeriesData series = (SeriesData)lul.GetSeriesList()[seriesIndex];

			for (int pointIndex = 0; pointIndex < series.abmn(); pointIndex++)
			{
				ChartPointGroup category = series.abmk().adru(pointIndex);
				ChartPointGroup value = series.abml().adru(pointIndex);

				System.Drawing.PointF end;
				// A point without a category or value ends at the origin. It still draws a
				// zero-length bar and gets its BarPart.
				if (category != null && value != null)
				{
					end = plane.ToPoint(category.__n5feceb66ffc86f38d952786c(), value.__n5feceb66ffc86f38d952786c());
				}
				else
				{
					end = origin;
				}

				// seriesIndex picks this bar's slot inside a group of seriesCount bars per
				// category.
				DrawBar(lul.GetSeriesList().Count, seriesIndex, pointIndex, origin, end, series, context);
			}
		}
	}

	private void RenderStacked(CartesianChartRenderer plane, RenderContext context)
	{
		// Stacked series share one bar position per category, so the step is computed for a single
		// bar.
		lum = plane.ComputeStep(1, lul.GetGapWidth());

		System.Drawing.PointF[] baselines = CreateBaselines(lul, plane);

		foreach (SeriesData series in lul.GetSeriesList())
		{
			for (int pointIndex = 0; pointIndex < series.abmn(); pointIndex++)
			{
				ChartPointGroup category = series.abmk().adru(pointIndex);
				ChartPointGroup value = series.abml().adru(pointIndex);

				// Each series' bar runs from the current baseline to its own point, and a missing
				// point collapses onto the baseline.
				System.Drawing.PointF top = category != null && value != null ? plane.ToPoint(category.__n5feceb66ffc86f38d952786c(), value.__n5feceb66ffc86f38d952786c()) : baselines[pointIndex];

				DrawBar(1, 0, pointIndex, baselines[pointIndex], top, series, context);

				// The next series starts where this one ended. baselines is indexed by point, so
				// no series may have more points than GetCategoryCount.
				baselines[pointIndex] = top;
			}
		}
	}

	private static System.Drawing.PointF[] CreateBaselines(BarChart2 chart, CartesianChartRenderer plane)
	{
		System.Drawing.PointF[] points = new System.Drawing.PointF[chart.GetCategoryCount()];

		// Every category starts at value 0, placed at GetXAxis().lwr().
		System.Drawing.PointF center = plane.ToPoint(chart.GetXAxis().lwr(), 0f);

		for (int nn = 0; nn < points.Length; nn++)
		{
			points[nn] = center;
		}

		return points;
	}

	private void DrawBar(int seriesCount, int seriesIndex, int pointIndex, System.Drawing.PointF from, System.Drawing.PointF to, SeriesData series, RenderContext context)
	{
		// The bounds are computed once and reused for the drawn shape and the BarPart, so both
		// cover the same area.
		System.Drawing.RectangleF bounds = BarBounds(seriesCount, seriesIndex, from, to);

		BitmapData2 shape = BitmapData2.eud(bounds);

		AxisMath.wcz(shape, series.abmu().kfr(pointIndex).oqk(), (DrawingPart)context.uud().ijb(), series.abme());

		context.uuc().ets((PathSegment)shape);

		BarPart part = BarPart.ablk(pointIndex, series, (ChartBase)lul, context, bounds, from, to);

		this.__n5feceb66ffc86f38d952786c(part);
	}

	private System.Drawing.RectangleF BarBounds(int seriesCount, int seriesIndex, System.Drawing.PointF from, System.Drawing.PointF to)
	{
		// The group is seriesCount bars of width lum. When GetXAxis().lww() is true, slots count
		// from the other end: with lum 10 and 3 series, series 0 gets offset 0, or 20 when
		// reversed.
		float groupWidth = lum * seriesCount;

		float offset;
		if (lul.GetXAxis().lww())
		{
			offset = groupWidth - lum * (seriesIndex + 1);
		}
		else
		{
			offset = lum * seriesIndex;
		}

		float left;
		if (Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column)
		{
			// Columns centre the group on to.X, so with those numbers series 0 spans to.X-15 to
			// to.X-5. The length runs along Y from to.Y to from.Y.
			left = to.X - groupWidth / 2;
		}
		else
		{
			left = from.X;
		}

		float top;
		if (Direction() == default(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection))
		{
			// The enum's default value lays the group along Y instead: y = to.Y + 15 - 10 -
			// offset, so series 0 sits lowest unless reversed. The length then runs along X from
			// from.X to to.X.
			top = to.Y + groupWidth / 2 - lum;
		}
		else
		{
			top = from.Y;
		}

		float x;
		if (Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column)
		{
			x = left + offset;
		}
		else
		{
			x = left;
		}

		float y;
		if (Direction() == default(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection))
		{
			y = top - offset;
		}
		else
		{
			y = to.Y;
		}

		float horizontalLength;
		if (Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column)
		{
			horizontalLength = lum;
		}
		else
		{
			horizontalLength = to.X - from.X;
		}

		float verticalLength;
		if (Direction() == default(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection))
		{
			verticalLength = lum;
		}
		else
		{
			verticalLength = from.Y - to.Y;
		}

		return new System.Drawing.RectangleF(x, y, horizontalLength, verticalLength);
	}
}
