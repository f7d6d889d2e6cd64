/*
 * Maps category and value pairs onto a circular plot, where a category sets the angle clockwise
 * from the top and a value sets the distance from the center. ComputeLayout widens the margins so
 * the category labels fit, then centers the circle. Center, Radius and MapPolar all read those
 * margins. RenderSeries draws a spoke and a label for each category, LayoutSeries labels the value
 * ticks, and RenderAll draws each gridline ring as a polygon joining the category spokes.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartRenderer : ChartRendererBase
{
	internal PolarChartRenderer(ChartAxis firstAxis, ChartAxis secondAxis, ChartContext context, System.Drawing.RectangleF bounds, bool categoryFirst)
		: base(firstAxis, secondAxis, context, bounds)
	{
		SetOrientation(categoryFirst);
	}

	[SpecialName]
	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Polar;
	}

	[SpecialName]
	internal float Radius()
	{
		// Half of the smaller plot side, so the circle fits both ways; for example, a 300 by 200
		// plot gives 100.
		if (PlotWidth() <= PlotHeight())
		{
			return PlotWidth() / 2f;
		}
		return PlotHeight() / 2f;
	}

	[SpecialName]
	private float TickSpacing()
	{
		// Value ticks run from the center to the rim, so 5 ticks on a radius of 100 are 25 apart.
		return Radius() / (float)(ValueAxis.Items().Length - 1);
	}

	[SpecialName]
	private int LabelInterval()
	{
		return ChartMath.ComputeInterval(TickSpacing(), ValueAxis.NumberFormat(), Context);
	}

	[SpecialName]
	private float RadiusPerUnit()
	{
		// Pixels per value unit; a value range of 50 on a radius of 100 gives 2.
		return Radius() / (float)ValueAxis.Range();
	}

	[SpecialName]
	private float DegreesPerCategory()
	{
		// A category range of 4 gives 90 degrees per category unit.
		return 360f / (float)CategoryAxis.Range();
	}

	public override System.Drawing.PointF MapPoint(float first, float second)
	{
		float category;
		float value;
		// IsCategoryFirst, set through SetOrientation in the constructor, decides which argument
		// is the angle and which is the distance.
		if (IsCategoryFirst)
		{
			category = first;
			value = second;
		}
		else
		{
			category = second;
			value = first;
		}
		return MapPolar(category, value);
	}

	private PointF MapPolar(float category, float value)
	{
		// Subtracting the axis minimums puts the minimum category at the top and the minimum value
		// at the center.
		category -= CategoryAxis.Minimum();
		value -= ValueAxis.Minimum();
		// A zero distance returns the center directly instead of building an empty ellipse.
		if (AngleMath.IsZero(value))
		{
			return Center();
		}
		float sweepAngle = category * DegreesPerCategory();
		float radius = value * RadiusPerUnit();
		PointF center = Center();
		RectangleF ellipseBounds = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
		// The arc starts at -90 degrees, the top, and its end point lies on the circle of the
		// given radius. For example, a category offset of 1 at 90 degrees per unit and a value of
		// 25 at 2 pixels per unit gives a point 50 pixels right of center.
		return new ArcGeometry(ellipseBounds, -90.0, sweepAngle).EndPoint();
	}

	public override System.Drawing.PointF Center()
	{
		return new PointF(LeftMargin + PlotWidth() / 2f, TopMargin + PlotHeight() / 2f);
	}

	protected override void RenderSeries()
	{
		PointF center = Center();
		ChartCategory[] array = CategoryAxis.Items();
		for (int i = 0; i < array.Length; i++)
		{
			ChartCategory category = array[i];
			// Each spoke runs out to the value axis maximum, which is the rim.
			PointF outerPoint = MapPolar(category.Value(), ValueAxis.Maximum());
			DrawLine(center, outerPoint, ValueAxis.Format());
			DrawItemLabel(category, false);
		}
	}

	protected override void LayoutSeries()
	{
		for (int i = 0; i < ValueAxis.Items().Length; i++)
		{
			// Only ticks whose index is a multiple of the interval get a label; an interval of 2
			// labels ticks 0, 2, 4 and so on.
			if (i % LabelInterval() == 0)
			{
				DrawItemLabel(ValueAxis.Items()[i], true);
			}
		}
	}

	protected override void DrawSeriesLabel(ChartCategory item, bool isValueLabel)
	{
		ChartAxis axis = (isValueLabel ? ValueAxis : CategoryAxis);
		// Value labels sit along the spoke at the category maximum, while category labels sit at
		// the rim.
		float category = (isValueLabel ? CategoryAxis.Maximum() : item.Value());
		float value = (isValueLabel ? item.Value() : ValueAxis.Maximum());
		PointF anchor = MapPolar(category, value);
		PointF location = anchor;
		ChartLabel label = item.CreateLabel(Context.Canvas(), axis.NumberFormat(), axis.Format(), Context);
		if (isValueLabel)
		{
			// Value labels are right-aligned to the left of their tick and centered on it
			// vertically.
			location = new PointF(anchor.X - (label.Bounds().Width + TickLabelSpacing), anchor.Y - label.Bounds().Height / 2f);
		}
		else
		{
			float angle = (item.Value() - CategoryAxis.Minimum()) * DegreesPerCategory();
			// The label's side follows its angle: above at the top, to the right on the right
			// half, below at the bottom, and to the left on the left half. Any other angle leaves
			// the label at the anchor.
			if (angle == 0f)
			{
				location = new PointF(anchor.X - label.Bounds().Width / 2f, anchor.Y - (label.Bounds().Height + LabelSpacing));
			}
			else if (angle > 0f && angle < 180f)
			{
				location = new PointF(anchor.X + LabelSpacing, anchor.Y - label.Bounds().Height / 2f);
			}
			else if (angle == 180f)
			{
				location = new PointF(anchor.X - label.Bounds().Width / 2f, anchor.Y + LabelSpacing);
			}
			else if (angle > 180f && angle < 360f)
			{
				location = new PointF(anchor.X - label.Bounds().Width - LabelSpacing, anchor.Y - label.Bounds().Height / 2f);
			}
		}
		label.Shape().Transform().Translate(location.X, location.Y);
		Context.Shapes().Add((ChartShape)label.Shape());
	}

	protected override void Reset()
	{
	}

	protected override void RenderAll()
	{
		// Minor gridlines go in before major ones, so major lines are added later.
		if (ValueAxis.MinorGridlines() != null)
		{
			DrawGridLines(false);
		}
		if (ValueAxis.MajorGridlines() != null)
		{
			DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool major)
	{
		ChartCategory[] items = (major ? ValueAxis.Items() : ValueAxis.MinorItems());
		LineFormat format = (major ? ValueAxis.MajorGridlines() : ValueAxis.MinorGridlines());
		for (int i = 0; i < items.Length; i++)
		{
			ChartCategory tick = items[i];
			// Each ring has one vertex per category, so the rings follow the spokes rather than a
			// true circle.
			PointF[] points = new PointF[CategoryAxis.Items().Length];
			for (int j = 0; j < CategoryAxis.Items().Length; j++)
			{
				ChartCategory category = CategoryAxis.Items()[j];
				PointF point = MapPolar(category.Value(), tick.Value());
				points[j] = point;
			}
			DrawPolygon(points, format, major);
		}
	}

	protected override void ComputeLayout()
	{
		float top = TopOffset + LabelSpacing;
		TopMargin = top;
		ChartCategory[] array = CategoryAxis.Items();
		for (int i = 0; i < array.Length; i++)
		{
			ChartCategory category = array[i];
			float angle = (category.Value() - CategoryAxis.Minimum()) * DegreesPerCategory();
			double radians = AngleMath.ToRadians(angle);
			ChartLabel label = category.CreateLabel(Context.Canvas(), CategoryAxis.NumberFormat(), CategoryAxis.Format(), Context);
			RectangleF labelBounds = label.Bounds();
			float labelWidth = labelBounds.Width + LabelSpacing;
			if (angle == 0f || angle == 180f)
			{
				// Top and bottom labels are centered on their spoke, so only the part of their
				// half-width beyond the radius needs margin.
				LeftMargin = Math.Max(LeftMargin, labelWidth / 2f - Radius());
				RightMargin = Math.Max(RightMargin, labelWidth / 2f - Radius());
			}
			// The space beside the circle at this angle is Radius minus |sin| times Radius; at 90
			// degrees a 40-wide label on radius 100 needs 40 of margin.
			float overflow = labelWidth - (Radius() - (float)Math.Abs(Math.Sin(radians)) * Radius());
			if (angle > 0f && angle < 180f)
			{
				RightMargin = Math.Max(RightMargin, overflow);
			}
			else if (angle > 180f && angle < 360f)
			{
				LeftMargin = Math.Max(LeftMargin, overflow);
			}
			// At 180 degrees the cosine is -1, so the bottom margin is at least the top margin;
			// near 0 degrees the result is negative and leaves the margin as it is.
			float bottom = top - (Radius() + (float)Math.Cos(radians) * Radius());
			BottomMargin = Math.Max(BottomMargin, bottom);
		}
		CenterPlot();
	}

	private void CenterPlot()
	{
		RectangleF bounds = PlotBounds;
		// The margins become the equal spare space only when both are smaller; for example, a
		// width of 300 and a radius of 100 give 50 on each side.
		float horizontal = (bounds.Width - Radius() * 2f) / 2f;
		float vertical = (bounds.Height - Radius() * 2f) / 2f;
		if (LeftMargin < horizontal && RightMargin < horizontal)
		{
			LeftMargin = horizontal;
			RightMargin = horizontal;
		}
		if (TopMargin < vertical && BottomMargin < vertical)
		{
			TopMargin = vertical;
			BottomMargin = vertical;
		}
	}
}
