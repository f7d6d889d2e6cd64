/*
 * Renders a pie-of-pie or bar-of-pie series. Points are split between a main pie and a secondary
 * plot, whose combined value becomes one extra slice at the end of the main pie, and both plots
 * are then sized side by side. A start angle taken from that last slice rotates the main pie, and
 * the secondary pie when there is one. The secondary plot is drawn as a pie or as a stacked bar
 * according to OfPieType, and two series lines join the extra slice to it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Shared.Animation;
using LanvoDex.General.Paper.Drawing.Rendering.Rtf.Managers;
using LanvoDex.General.Paper.Drawing.Rendering.Rtf.Support.Drawing.Blip;
using LanvoDex.General.Paper.Drawing.Rendering.Rtf.Support.Drawing.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Rtf.Support.Drawing.Dml.Chart;
using LanvoDex.General.Paper.Drawing.Rendering.Rtf.Support.Drawing.Font;

internal class OfPieChart2 : DoughnutSeriesRenderer
{
	/// <summary>
	/// The chart itself, cast in the constructor; IsInSecondPlot may write SplitPos back into it.
	/// </summary>
	private OfPieChartOptions options;
	public OfPieChart2(ChartBase chart) : base(chart)
	{
		options = (OfPieChartOptions)chart;
	}
	protected override void RenderSeries(IPlaneLayout planeLayout, ChartContext context)
	{
		DataPoint[] points = Chart().Series().GetPoints();
		DataPoint[] firstPoints;
		DataPoint[] secondPoints;
		this.SplitPoints(points, out firstPoints, out secondPoints);
		PlotAreaLayout layout = (PlotAreaLayout)planeLayout;
		RectangleF firstBounds;
		RectangleF secondBounds;
		this.ComputePieBounds(layout, out firstBounds, out secondBounds);
		double startAngle = ComputeStartAngle(firstPoints, firstBounds);
		GeometryUtil geometry = new GeometryUtil(Chart(), context);

		this.DrawPie(firstPoints, firstBounds, startAngle, layout, geometry);

		if (this.IsPieOfPie())
		{
			this.DrawPie(secondPoints, secondBounds, startAngle, layout, geometry);
		}
		else
		{
			this.DrawBar(secondPoints, secondBounds, context);
		}

		this.DrawSeriesLines(startAngle, firstBounds, secondBounds, context);
	}
	private void DrawSeriesLines(double startAngle, RectangleF firstBounds, RectangleF secondBounds, ChartContext context)
	{
		PointF firstTop;
		PointF firstBottom;
		PointF secondTop;
		PointF secondBottom;

		if (startAngle < 90)
		{
			// An arc from -startAngle sweeping 2 * startAngle ends on both edges of the aggregate
			// slice, and only its end points are used. At 90 degrees or more that slice covers
			// half the pie or more, so the branches below use the top and bottom of one plot
			// instead.
			ArcBezierBuilder arc = new ArcBezierBuilder(firstBounds, -startAngle, 2 * startAngle);
			firstTop = arc.StartPoint();
			firstBottom = arc.EndPoint();

			if (this.IsPieOfPie())
			{
				ComputeTangentPoints(secondBounds, firstTop, firstBottom, out secondTop, out secondBottom);
			}
			else
			{
				secondTop = new PointF(secondBounds.Left, secondBounds.Top);
				secondBottom = new PointF(secondBounds.Left, secondBounds.Bottom);
			}
		}
		else if (this.IsPieOfPie())
		{
			RectangleF smaller = firstBounds.Height > secondBounds.Height ? secondBounds : firstBounds;
			RectangleF larger = firstBounds.Height > secondBounds.Height ? firstBounds : secondBounds;
			firstTop = new PointF((smaller.Left + smaller.Right) / 2, smaller.Top);
			firstBottom = new PointF((smaller.Left + smaller.Right) / 2, smaller.Bottom);
			ComputeTangentPoints(larger, firstTop, firstBottom, out secondTop, out secondBottom);
		}
		else
		{
			firstTop = new PointF(secondBounds.Left, secondBounds.Top);
			firstBottom = new PointF(secondBounds.Left, secondBounds.Bottom);

			if (firstBounds.Height > secondBounds.Height)
			{
				ComputeTangentPoints(firstBounds, firstTop, firstBottom, out secondTop, out secondBottom);
			}
			else
			{
				secondTop = new PointF((firstBounds.Left + firstBounds.Right) / 2, firstBounds.Top);
				secondBottom = new PointF((firstBounds.Left + firstBounds.Right) / 2, firstBounds.Bottom);
			}
		}

		this.DrawSeriesLine(firstTop, secondTop, context);
		this.DrawSeriesLine(firstBottom, secondBottom, context);
	}
	/// <summary>
	/// Finds where lines from two outside points touch the circle in circleBounds, whose width is
	/// taken as the diameter. The tangent length is sqrt(d² - r²), and the touch points are where a
	/// circle of that radius around the outside point meets the target circle. Example: center
	/// (0,0), r 3, point (5,0) give length 4 and touch points (1.8, ±2.4), and the top takes the
	/// smaller Y, (1.8, -2.4). The length computed from topPoint is reused for bottomPoint.
	/// </summary>
	private static void ComputeTangentPoints(RectangleF circleBounds, PointF topPoint, PointF bottomPoint, out PointF topTangent, out PointF bottomTangent)
	{
		PointF center = new PointF((circleBounds.Left + circleBounds.Right) / 2, (circleBounds.Top + circleBounds.Bottom) / 2);
		double distance = Math.Sqrt(Math.Pow((double)(topPoint.X - center.X), 2.0) + Math.Pow((double)(topPoint.Y - center.Y), 2.0));
		double tangentLength = Math.Sqrt(Math.Pow(distance, 2.0) - Math.Pow((double)(circleBounds.Width / 2), 2.0));
		PointF[] topIntersections = IntersectCircles(topPoint, tangentLength, center, (double)(circleBounds.Width / 2));
		PointF[] bottomIntersections = IntersectCircles(bottomPoint, tangentLength, center, (double)(circleBounds.Width / 2));
		topTangent = ((topIntersections[0].Y >= topIntersections[1].Y) ? topIntersections[1] : topIntersections[0]);
		bottomTangent = ((bottomIntersections[0].Y <= bottomIntersections[1].Y) ? bottomIntersections[1] : bottomIntersections[0]);
	}
	private void DrawSeriesLine(PointF start, PointF end, ChartContext context)
	{
		FillStyle lineStyle = context.Style().SeriesLineStyle();
		
		LineShape line = LineShape.CreateLine(start, end);
		ChartFormatHelper.RenderChartPart(line, options.SerLines, null, lineStyle, 0);
		context.Shapes().Add3(line);
	}
	/// <summary>
	/// The row holds the main diameter, the secondary diameter (SecondPieSize percent of the main
	/// radius, halved for a bar) and a gap of GapWidth percent; one factor shrinks all of it to fit
	/// and never enlarges it. Example: radius 100, SecondPieSize 75, GapWidth 100 give width 450; a
	/// 360-wide view scales by 0.8, putting the centers at x 80 and 300 with an 80 gap.
	/// </summary>
	private void ComputePieBounds(PlotAreaLayout layout, out RectangleF firstBounds, out RectangleF secondBounds)
	{
		float radius = ComputeRadius(layout.CachedWidth());
		float secondRadius = radius * (options.SecondPieSize / 100f);
		float gap = radius * (options.GapWidth / 100f);

		if (!this.IsPieOfPie())
		{
			secondRadius /= 2;
		}

		float totalWidth = radius * 2 + secondRadius * 2 + gap;
		float scale = layout.ViewBounds.Width / totalWidth;

		if (!this.IsPieOfPie())
		{
			// A bar is four times secondRadius tall, matching the half-height of twice
			// secondRadius set below, so its height must fit the view too.
			scale = Math.Min(scale, layout.ViewBounds.Height / (secondRadius * 4));
		}

		if (scale < 1)
		{
			radius *= scale;
			secondRadius *= scale;
			totalWidth *= scale;
		}

		PointF anchor = layout.GetAnchorPoint();
		float secondHalfHeight = this.IsPieOfPie() ? secondRadius : secondRadius * 2;
		PointF firstCenter = new PointF((layout.ViewBounds.Width - totalWidth) / 2 + radius, anchor.Y);
		PointF secondCenter = new PointF((layout.ViewBounds.Width + totalWidth) / 2 - secondRadius, anchor.Y);
		firstBounds = DoughnutSeriesRenderer.CreateBounds(firstCenter, radius, radius);
		secondBounds = DoughnutSeriesRenderer.CreateBounds(secondCenter, secondHalfHeight, secondRadius);
	}
	/// <summary>
	/// The main array gets the unsplit points plus a last synthetic point holding the secondary
	/// total, with index points.Length, one past the real indices. If nothing splits off, the main
	/// pie keeps every point and the secondary plot gets a single zero-valued point with that
	/// index, so secondPoints is never empty. Both loops call IsInSecondPlot, so its answers must
	/// not change between them.
	/// </summary>
	private void SplitPoints(DataPoint[] points, out DataPoint[] firstPoints, out DataPoint[] secondPoints)
	{
		float total = SumValues(points);
		int secondCount = 0;

		for (int i = 0; i < points.Length; i++)
		{
			if (this.IsInSecondPlot(points, i, total))
			{
				secondCount++;
			}
		}

		if (secondCount != 0)
		{
			firstPoints = new DataPoint[points.Length - secondCount + 1];
			secondPoints = new DataPoint[secondCount];
		}
		else
		{
			firstPoints = new DataPoint[points.Length];
			secondPoints = new DataPoint[1];
		}

		int firstIndex = 0;
		int secondIndex = 0;

		for (int i = 0; i < points.Length; i++)
		{
			if (this.IsInSecondPlot(points, i, total))
			{
				secondPoints[secondIndex] = points[i];
				secondIndex++;
			}
			else
			{
				firstPoints[firstIndex] = points[i];
				firstIndex++;
			}
		}

		if (secondCount == 0)
		{
			secondPoints[0] = new DataValue(points.Length, 0d, null);
			return;
		}

		firstPoints[firstPoints.Length - 1] = new DataValue(points.Length, (double)SumValues(secondPoints), null);
	}
	/// <summary>
	/// Custom tests the point's own Index() against CustSplit, not its array position. Percentage
	/// and Value send a point to the secondary plot when its share or value is strictly below
	/// SplitPos. Otherwise the last (int)SplitPos points by position go there: 5 points with
	/// SplitPos 2 send positions 3 and 4.
	/// </summary>
	private bool IsInSecondPlot(DataPoint[] points, int index, float total)
	{
		SplitType splitType = options.SplitType;

		switch (splitType)
		{
		case SplitType.Custom:
			return GeneralUtils.ContainsInt(options.CustSplit, points[index].Index());
		case SplitType.Percentage:
			return points[index].Value() / total * 100f < options.SplitPos;
		case SplitType.Value:
			return points[index].Value() < options.SplitPos;
		case SplitType.Auto:
		case SplitType.Position:
		default:
			if (double.IsNaN(options.SplitPos))
			{
				// The default is stored back so later calls, including the second loop in
				// SplitPoints, agree.
				options.SplitPos = 2d;
			}

			return index >= points.Length - (int)options.SplitPos;
		}
	}
	/// <summary>
	/// Slices advance from startAngle by their sweeps, each moved by its format's explosion. A zero
	/// sweep adds no geometry but still gets a label.
	/// </summary>
	private void DrawPie(DataPoint[] points, RectangleF bounds, double startAngle, PlotAreaLayout layout, GeometryUtil geometry)
	{
		float radius = bounds.Width / 2;
		float total = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			total += points[i].Value();
		}
		double angle = startAngle;
		double[] sweeps = DoughnutSeriesRenderer.ComputeSweepAngles(angle, points, total, bounds);

		for (int j = 0; j < sweeps.Length; j++)
		{
			int index = points[j].Index();
			AngleRange format = Chart().PointFormats().GetFormat(index);
			TransformMatrix2 transform = DoughnutSeriesRenderer.CreateSliceTransform(angle, sweeps[j], radius, radius, format.Explosion(), layout);
			RectangleF sliceBounds = transform.TransformRect(bounds);

			if (!MathUtil2.IsZero(sweeps[j]))
			{
				geometry.AddSlice(angle, sweeps[j], sliceBounds, RectangleF.Empty, index);
			}

			LabelLayout label = LabelLayout.CreateRotated(RenderState(), index, Chart(), sliceBounds, bounds, angle, sweeps[j]);
			this.AddLabel(label);
			angle += sweeps[j];
		}
	}
	/// <summary>
	/// Segments stack from the bar's top down in array order, each styled by its point format and
	/// the data point style.
	/// </summary>
	private void DrawBar(DataPoint[] points, RectangleF bounds, ChartContext context)
	{
		float[] heights = new float[points.Length];
		// Heights are proportional to value so the stacked segments fill the bar exactly; a zero
		// sum gives zero heights.
		float sum = SumValues(points);
		float scale = sum == 0 ? 0 : bounds.Height / sum;

		for (int j = 0; j < points.Length; j++)
		{
			heights[j] = points[j].Value() * scale;
		}

		float y = bounds.Top;
		for (int l = 0; l < heights.Length; l++)
		{
			int index = points[l].Index();
			AngleRange format = Chart().PointFormats().GetFormat(index);
			RectangleF segment = RectangleF.FromLTRB(bounds.Left, y, bounds.Right, y + heights[l]);
			LineShape shape = LineShape.CreateRectangle(segment);
			ChartFormatHelper.RenderChartElement(shape, format, context.Style().DataPointStyle(), index);
			context.Shapes().Add3(shape);
			y += heights[l];
		}
	}
	private static float SumValues(DataPoint[] points)
	{
		float result = 0;

		for (int i = 0; i < points.Length; i++)
		{
			DataPoint point = points[i];
			result += point.Value();
		}

		return result;
	}
	/// <summary>
	/// Half the last sweep: after SplitPoints the last point is the aggregate, so when the sweeps
	/// total a full turn, starting there makes that slice straddle angle 0; a 60 degree slice spans
	/// -30 to 30.
	/// </summary>
	private static double ComputeStartAngle(DataPoint[] points, RectangleF bounds)
	{
		float total = 0;

		for (int i = 0; i < points.Length; i++)
		{
			total += points[i].Value();
		}

		double[] sweeps = DoughnutSeriesRenderer.ComputeSweepAngles(0.0, points, total, bounds);
		return sweeps[sweeps.Length - 1] / 2.0;
	}
	/// <summary>
	/// Returns both crossing points of two circles, or an empty array when they are too far apart
	/// or one lies inside the other. along is the distance from the first center to the common
	/// chord and height is half that chord. Example: (0,0) r 3 and (5,0) r 4 give along 1.8, height
	/// 2.4 and points (1.8, 2.4) and (1.8, -2.4).
	/// </summary>
	private static PointF[] IntersectCircles(PointF firstCenter, double firstRadius, PointF secondCenter, double secondRadius)
	{
		double dx = secondCenter.X - firstCenter.X;
		double dy = secondCenter.Y - firstCenter.Y;
		double distance = Math.Sqrt(dy * dy + dx * dx);
		if (distance > firstRadius + secondRadius)
		{
			return new PointF[0];
		}
		if (distance < Math.Abs(firstRadius - secondRadius))
		{
			return new PointF[0];
		}
		double along = (firstRadius * firstRadius - secondRadius * secondRadius + distance * distance) / (2.0 * distance);
		double baseX = firstCenter.X + dx * along / distance;
		double baseY = firstCenter.Y + dy * along / distance;
		double height = Math.Sqrt(firstRadius * firstRadius - along * along);
		double offsetX = -dy * (height / distance);
		double offsetY = dx * (height / distance);
		return new PointF[]
		{
			new PointF((float)(baseX + offsetX), (float)(baseY + offsetY)),
			new PointF((float)(baseX - offsetX), (float)(baseY - offsetY))
		};
	}
	private bool IsPieOfPie()
	{
		return options.OfPieType == OfPieType.Pie;
	}
}
