/*
 * Maps chart values onto a circle for a polar plot: the X axis becomes an angle spread over 360
 * degrees across its range, and the Y axis becomes a distance from the center that reaches Radius
 * at the top of its range. MapPoint chooses which input is the angle and which is the radius based
 * on IsSwapped, then hands both to MapPolar. MapPolar is the shared conversion used by the spokes,
 * the grid polygons and the label anchors. ArrangeLabels widens the margins so that the X tick
 * labels fit around the circle, and BalanceMargins then centers the circle when there is spare
 * room.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartRenderer : ChartPlaneRenderer
{
	internal PolarChartRenderer(ChartAxis xAxis, ChartAxis yAxis, ChartLayout layout, RectangleF bounds, bool option) : base(xAxis, yAxis, layout, bounds)
	{
		Initialize(option);
	}

	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Polar;
	}

	/// <summary>
	/// Half the smaller plot side, so the full circle fits; a 300 by 200 plot gives 100.
	/// </summary>
	internal float Radius()
	{
		if (PlotWidth() > PlotHeight())
		{
			return PlotHeight() / 2f;
		}
		return PlotWidth() / 2f;
	}

	/// <summary>
	/// Distance between neighbouring Y ticks along a spoke; five ticks on a radius of 100 give 25.
	/// </summary>
	private float TickSpacing()
	{
		return Radius() / (YAxis.Ticks().Length - 1);
	}

	private int LabelStep()
	{
		return ChartMath.LabelInterval(TickSpacing(), YAxis.LabelFormat(), Layout);
	}

	private float RadialScale()
	{
		return Radius() / YAxis.Range();
	}

	private float AngleScale()
	{
		return 360f / XAxis.Range();
	}

	public override PointF MapPoint(float x, float y)
	{
		float angleValue;
		float value;
		if (IsSwapped)
		{
			value = x;
		}
		else
		{
			value = y;
		}
		angleValue = value;
		float radialValue;
		if (IsSwapped)
		{
			radialValue = y;
		}
		else
		{
			radialValue = x;
		}
		return MapPolar(angleValue, radialValue);
	}

	/// <summary>
	/// Both values are measured from their axis minimum. A zero radius returns the center directly.
	/// Otherwise the point is the end of an arc that starts at -90 degrees on a square of side 2r
	/// around the center.
	/// </summary>
	private PointF MapPolar(float angleValue, float radialValue)
	{
		angleValue -= XAxis.Minimum();
		radialValue -= YAxis.Minimum();
		if (AngleMath.IsZero(radialValue))
		{
			return Center();
		}
		float angle = angleValue * AngleScale();
		float radius = radialValue * RadialScale();
		PointF point = Center();
		RectangleF rect = new RectangleF(point.X - radius, point.Y - radius, radius * 2f, radius * 2f);
		PolarArc arc = new PolarArc(rect, -90.0, angle);
		return arc.EndPoint();
	}

	public override PointF Center()
	{
		return new PointF(LeftMargin + PlotWidth() / 2f, TopMargin + PlotHeight() / 2f);
	}

	protected override void DrawSeries()
	{
		// Draws one spoke per X tick, from the center out to the Y maximum, and labels each spoke.
		PointF center = Center();
		ChartDataPoint[] array = XAxis.Ticks();
		for (int i = 0; i < array.Length; i++)
		{
			ChartDataPoint point = array[i];
			DrawLine(center, MapPolar(point.Value(), YAxis.Maximum()), YAxis.LinePen());
			DrawLabel(point, false);
		}
	}

	protected override void DrawCategories()
	{
		for (int i = 0; i < YAxis.Ticks().Length; i++)
		{
			// Labels Y ticks 0, LabelStep, 2×LabelStep and so on.
			if (i % LabelStep() == 0)
			{
				DrawLabel(YAxis.Ticks()[i], true);
			}
		}
	}

	protected override void DrawDataPointItem(ChartDataPoint point, bool isValueLabel)
	{
		// Value labels sit on the spoke at the X maximum. Category labels sit on the outer edge at
		// the Y maximum.
		ChartAxis axis = isValueLabel ? YAxis : XAxis;
		float angleValue = isValueLabel ? XAxis.Maximum() : point.Value();
		float radialValue = isValueLabel ? point.Value() : YAxis.Maximum();
		PointF anchor = MapPolar(angleValue, radialValue);
		PointF location = anchor;
		ChartTextLabel label = point.CreateLabel(Layout.Canvas(), axis.LabelFormat(), axis.LinePen(), Layout);
		if (isValueLabel)
		{
			RectangleF bounds = label.Bounds();
			location = new PointF(anchor.X - (bounds.Width + LabelOffset), anchor.Y - bounds.Height / 2f);
		}
		else
		{
			float angle = (point.Value() - XAxis.Minimum()) * AngleScale();
			RectangleF bounds = label.Bounds();
			// The angle is compared exactly, so only ticks landing on 0 or 180 degrees get
			// centered placement. Angles of 360 or more keep the label at the raw anchor.
			if (angle == 0f)
			{
				location = new PointF(anchor.X - bounds.Width / 2f, anchor.Y - (bounds.Height + LabelSpacing));
			}
			else if (angle > 0f && angle < 180f)
			{
				location = new PointF(anchor.X + LabelSpacing, anchor.Y - bounds.Height / 2f);
			}
			else if (angle == 180f)
			{
				location = new PointF(anchor.X - bounds.Width / 2f, anchor.Y + LabelSpacing);
			}
			else if (angle > 180f && angle < 360f)
			{
				location = new PointF(anchor.X - bounds.Width - LabelSpacing, anchor.Y - bounds.Height / 2f);
			}
		}
		label.Element().Transform().Translate(location.X, location.Y);
		Layout.Elements().Add((ChartElement)label.Element());
	}

	protected override void PrepareLayout()
	{
	}

	protected override void DrawLegends()
	{
		// Minor grid lines are drawn before major ones, so major lines come later.
		if (YAxis.MinorGridPen() != null)
		{
			DrawGridLines(false);
		}
		if (YAxis.MajorGridPen() != null)
		{
			DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool major)
	{
		// Each Y tick gives one polygon through the points at that radius on every X spoke, not a
		// true circle.
		ChartDataPoint[] ticks = major ? YAxis.Ticks() : YAxis.MinorTicks();
		ChartPen pen = major ? YAxis.MajorGridPen() : YAxis.MinorGridPen();
		for (int i = 0; i < ticks.Length; i++)
		{
			ChartDataPoint tick = ticks[i];
			PointF[] points = new PointF[XAxis.Ticks().Length];
			for (int j = 0; j < XAxis.Ticks().Length; j++)
			{
				ChartDataPoint category = XAxis.Ticks()[j];
				points[j] = MapPolar(category.Value(), tick.Value());
			}
			DrawPolygon(points, pen, major);
		}
	}

	protected override void ArrangeLabels()
	{
		// TopMargin is reset to one label height; the other margins only grow through Math.Max.
		float top = LabelHeight + LabelSpacing;
		TopMargin = top;
		ChartDataPoint[] array = XAxis.Ticks();
		for (int i = 0; i < array.Length; i++)
		{
			ChartDataPoint point = array[i];
			float angle = (point.Value() - XAxis.Minimum()) * AngleScale();
			double radians = AngleMath.ToRadians(angle);
			ChartTextLabel label = point.CreateLabel(Layout.Canvas(), XAxis.LabelFormat(), XAxis.LinePen(), Layout);
			RectangleF bounds = label.Bounds();
			float width = bounds.Width + LabelSpacing;
			if (angle == 0f || angle == 180f)
			{
				LeftMargin = Math.Max(LeftMargin, width / 2f - Radius());
				RightMargin = Math.Max(RightMargin, width / 2f - Radius());
			}
			// The label width minus the gap between the label's point on the circle and the side
			// of the circle's bounding square. At 90 degrees the sine is 1, so the whole width
			// overflows.
			float overflow = width - (Radius() - (float)Math.Abs(Math.Sin(radians)) * Radius());
			if (angle > 0f && angle < 180f)
			{
				RightMargin = Math.Max(RightMargin, overflow);
			}
			else if (angle > 180f && angle < 360f)
			{
				LeftMargin = Math.Max(LeftMargin, overflow);
			}
			// At 180 degrees the cosine is -1, so this equals top, making room for one label below
			// the circle.
			float bottom = top - (Radius() + (float)Math.Cos(radians) * Radius());
			BottomMargin = Math.Max(BottomMargin, bottom);
		}
		BalanceMargins();
	}

	private void BalanceMargins()
	{
		RectangleF rectangleF = Bounds;
		float horizontal = (rectangleF.Width - Radius() * 2f) / 2f;
		RectangleF rectangleF2 = Bounds;
		float vertical = (rectangleF2.Height - Radius() * 2f) / 2f;
		// Only when both sides already fit in the spare width is that width split evenly, which
		// centers the circle.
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
