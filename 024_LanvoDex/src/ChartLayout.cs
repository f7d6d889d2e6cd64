/*
 * Computes a box and three points on its horizontal midline from a size and the chart's groups.
 * FromChart fills every field, CreateEmpty leaves all of them empty, and the accessors return the
 * stored values unchanged. Chart types that draw lines, non-empty radar groups and, when
 * requested, trendlines stretch the box horizontally.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartLayout
{
	private readonly RectangleF bounds = RectangleF.Empty;

	private readonly PointF startPoint = PointF.Empty;

	private readonly PointF endPoint = PointF.Empty;

	private readonly PointF midPoint = PointF.Empty;

	private ChartLayout(RectangleF bounds, PointF startPoint, PointF endPoint, PointF midPoint)
	{
		this.bounds = bounds;
		this.startPoint = startPoint;
		this.endPoint = endPoint;
		this.midPoint = midPoint;
	}

	internal static ChartLayout FromChart(ChartSeriesRenderer chart, float size, bool checkTrendlines)
	{
		// The default is a square of side 0.6×size, offset 0.4×size on both axes; for example,
		// size 10 gives the rectangle (4, 4, 6, 6).
		float num = size * 0.6f;
		float num2 = num;
		float num3 = size * 0.4f;
		float num4 = num3;
		// One qualifying group is enough to set the width to 2×size, and the height never changes,
		// so with size 10 a line chart yields a 20×6 box.
		foreach (ChartModel item in chart.Groups())
		{
			switch (item.GetChartType())
			{
			case DmlChartType.LineChart:
			case DmlChartType.Line3DChart:
			case DmlChartType.ScatterChart:
				num = size * 2f;
				break;
			case DmlChartType.RadarChart:
				// A radar group widens the box only when its count is non-zero.
				if (((SeriesValues)(object)item).GetCount() != 0)
				{
					num = size * 2f;
				}
				break;
			}
			// Trendlines widen the box only when the caller passes checkTrendlines.
			if (checkTrendlines && TrendlineRenderer.HasTrendline(item))
			{
				num = size * 2f;
			}
		}
		RectangleF rectangleF = new RectangleF(num4, num3, num, num2);
		// All three points share the vertical centre y = 0.4×size + height/2; with size 10 and a
		// width of 20, y is 7 and start, mid and end x are 4, 14 and 24.
		float num5 = num3 + num2 / 2f;
		PointF start = new PointF(num4, num5);
		PointF end = new PointF(num4 + num, num5);
		PointF mid = new PointF(num4 + num / 2f, num5);
		return new ChartLayout(rectangleF, start, end, mid);
	}

	internal static ChartLayout CreateEmpty()
	{
		return new ChartLayout(RectangleF.Empty, PointF.Empty, PointF.Empty, PointF.Empty);
	}

	[SpecialName]
	internal bool IsEmpty()
	{
		// RectangleF.IsEmpty is true when the width or height is zero or less, so FromChart with
		// size 0 also reports empty.
		return bounds.IsEmpty;
	}

	[SpecialName]
	internal RectangleF Bounds()
	{
		return bounds;
	}

	[SpecialName]
	internal PointF StartPoint()
	{
		return startPoint;
	}

	[SpecialName]
	internal PointF EndPoint()
	{
		return endPoint;
	}

	[SpecialName]
	internal PointF MidPoint()
	{
		return midPoint;
	}
}
