/*
 * Lays out and draws a polar chart pane in which each category value becomes an angle around the
 * plot center and each value becomes a distance from it. ToPolarPoint does this mapping, and the
 * spokes, polygon gridlines and both kinds of axis label are all positioned through it. LayoutAxes
 * measures the category labels to grow the margins, then ClampMargins centers the circle when no
 * label needs the extra room. GetRadius feeds every scale, so margin changes move all later
 * points.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System;
using System.Drawing;

internal class DmlPolarCoordinatePane : DmlCoordinatePane
{
	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Polar;
	}

	internal DmlPolarCoordinatePane(DmlChartAxis categoryAxis, DmlChartAxis valueAxis, ChartOptions options, RectangleF bounds, bool flag)
		: base(categoryAxis, valueAxis, options, bounds)
	{
		Initialize(flag);
	}

	internal float GetRadius()
	{
		// The radius is half the smaller plot side, so a 400x300 plot gives 150.
		if (GetPlotWidth() > GetPlotHeight())
		{
			return GetPlotHeight() / 2f;
		}
		return GetPlotWidth() / 2f;
	}

	private float GetLabelSpacing()
	{
		return GetRadius() / (float)(valueAxis.GetMajorPoints().Length - 1);
	}

	private int GetLabelInterval()
	{
		return AxisLabelHelper.GetInterval(GetLabelSpacing(), valueAxis.GetTextFormat(), context);
	}

	private float GetValueUnit()
	{
		// This is the number of pixels per value unit; a radius of 150 over a span of 10 gives 15.
		return GetRadius() / (float)valueAxis.GetSpan();
	}

	private float GetAngleUnit()
	{
		// This is the number of degrees per category unit; a span of 4 gives 90 degrees each.
		return 360f / (float)categoryAxis.GetSpan();
	}

	public override PointF ToChartPoint(float x, float y)
	{
		// When isSwapped is set, x and y trade roles, so the category always comes from one and
		// the value from the other.
		float num = (isSwapped ? y : x);
		float num2 = (isSwapped ? x : y);
		return ToPolarPoint(num2, num);
	}

	private PointF ToPolarPoint(float category, float value)
	{
		// Offsetting by the minimums puts the minimum category at angle 0 and the minimum value at
		// the center.
		category -= categoryAxis.GetMinimum();
		value -= valueAxis.GetMinimum();
		// A zero value offset returns the center directly rather than building a zero-size
		// rectangle.
		if (ColorConverter.IsZero(value))
		{
			return GetCenter();
		}
		float num = category * GetAngleUnit();
		float num2 = value * GetValueUnit();
		PointF pointF = GetCenter();
		RectangleF rect = new RectangleF(pointF.X - num2, pointF.Y - num2, num2 * 2f, num2 * 2f);
		// The end of an arc that starts at -90 degrees and sweeps the category angle is the point;
		// with a minimum of 0 and 90 degrees per unit, category 1 ends a quarter turn on.
		PolarArc arc = new PolarArc(rect, -90.0, num);
		return arc.GetEndPoint();
	}

	public override PointF GetCenter()
	{
		return new PointF(leftMargin + GetPlotWidth() / 2f, topMargin + GetPlotHeight() / 2f);
	}

	protected override void DrawSeries()
	{
		PointF pointF = GetCenter();
		DataPoint[] array = categoryAxis.GetMajorPoints();
		foreach (DataPoint dataPoint in array)
		{
			// Each spoke runs from the center to the value-axis maximum at that category's angle.
			PointF pointF2 = ToPolarPoint(dataPoint.GetValue(), valueAxis.GetMaximum());
			DrawLine(pointF, pointF2, valueAxis.GetLineFormat());
			DrawAxisLabel(dataPoint, false);
		}
	}

	protected override void DrawItems()
	{
		for (int num = 0; num < valueAxis.GetMajorPoints().Length; num++)
		{
			// Only every interval-th value tick is labelled; with an interval of 2, ticks 0, 2 and
			// 4 are.
			if (num % GetLabelInterval() == 0)
			{
				DrawAxisLabel(valueAxis.GetMajorPoints()[num], true);
			}
		}
	}

	protected override void DrawDataLabel(DataPoint dataPoint, bool isValueLabel)
	{
		DmlChartAxis axis = ((!isValueLabel) ? categoryAxis : valueAxis);
		// Value labels lie on the spoke at the category maximum, whose angle of span times unit
		// equals 360, the same line as 0. Category labels lie on the rim at the value maximum.
		float num = (isValueLabel ? categoryAxis.GetMaximum() : dataPoint.GetValue());
		float num3 = ((!isValueLabel) ? valueAxis.GetMaximum() : dataPoint.GetValue());
		PointF pointF = ToPolarPoint(num, num3);
		PointF location = pointF;
		DmlChartLabel label = dataPoint.CreateLabel(context.GetGraphics(), axis.GetTextFormat(), axis.GetLineFormat(), context);
		if (isValueLabel)
		{
			location = new PointF(pointF.X - (label.GetBounds().Width + labelSpacing), pointF.Y - label.GetBounds().Height / 2f);
		}
		else
		{
			float num2 = (dataPoint.GetValue() - (float)categoryAxis.GetMinimum()) * GetAngleUnit();
			// The angle picks the side: 0 puts the label above, 0 to 180 to the right, 180 below,
			// and 180 to 360 to the left. Exactly 360 matches no branch, so the raw point is kept.
			if (num2 == 0f)
			{
				location = new PointF(pointF.X - label.GetBounds().Width / 2f, pointF.Y - (label.GetBounds().Height + labelOffset));
			}
			else if (num2 > 0f && num2 < 180f)
			{
				location = new PointF(pointF.X + labelOffset, pointF.Y - label.GetBounds().Height / 2f);
			}
			else if (num2 == 180f)
			{
				location = new PointF(pointF.X - label.GetBounds().Width / 2f, pointF.Y + labelOffset);
			}
			else if (num2 > 180f && num2 < 360f)
			{
				location = new PointF(pointF.X - label.GetBounds().Width - labelOffset, pointF.Y - label.GetBounds().Height / 2f);
			}
		}
		label.GetElement().GetTransform().Translate(location.X, location.Y);
		context.GetElements().Add((ElementTarget)label.GetElement());
	}

	protected override void Prepare()
	{
	}

	protected override void DrawGuides()
	{
		// Minor gridlines are drawn before major ones, so major lines come later in the output.
		if (valueAxis.GetMinorGridlines() != null)
		{
			DrawGridLines(false);
		}
		if (valueAxis.GetMajorGridlines() != null)
		{
			DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool isMajor)
	{
		DataPoint[] array = (isMajor ? valueAxis.GetMajorPoints() : valueAxis.GetMinorPoints());
		SeriesData gridLines = (isMajor ? valueAxis.GetMajorGridlines() : valueAxis.GetMinorGridlines());
		foreach (DataPoint dataPoint in array)
		{
			// Each ring is a polygon through every category tick at this value, so five categories
			// give a pentagon.
			PointF[] array3 = new PointF[categoryAxis.GetMajorPoints().Length];
			for (int num = 0; num < categoryAxis.GetMajorPoints().Length; num++)
			{
				DataPoint dataPoint2 = categoryAxis.GetMajorPoints()[num];
				PointF pointF = ToPolarPoint(dataPoint2.GetValue(), dataPoint.GetValue());
				array3[num] = pointF;
			}
			DrawGridPolygon(array3, gridLines, isMajor);
		}
	}

	protected override void LayoutAxes()
	{
		// num is kept so that the bottom overflow is measured against this top margin.
		float num = titleHeight + labelOffset;
		topMargin = num;
		DataPoint[] array = categoryAxis.GetMajorPoints();
		foreach (DataPoint dataPoint in array)
		{
			float num2 = (dataPoint.GetValue() - (float)categoryAxis.GetMinimum()) * GetAngleUnit();
			double num3 = ColorConverter.DegreesToRadians(num2);
			DmlChartLabel label = dataPoint.CreateLabel(context.GetGraphics(), categoryAxis.GetTextFormat(), categoryAxis.GetLineFormat(), context);
			float num4 = label.GetBounds().Width + labelOffset;
			// Labels at 0 or 180 degrees are centered horizontally, so only the half-width beyond
			// the radius matters.
			if (num2 == 0f || num2 == 180f)
			{
				leftMargin = Math.Max(leftMargin, num4 / 2f - GetRadius());
				rightMargin = Math.Max(rightMargin, num4 / 2f - GetRadius());
			}
			// Subtracting the horizontal gap between the rim point and the circle's bounding
			// square gives the overflow; at 90 degrees the sine is 1, so the full label width
			// counts.
			float num5 = num4 - (GetRadius() - (float)Math.Abs(Math.Sin(num3)) * GetRadius());
			if (num2 > 0f && num2 < 180f)
			{
				rightMargin = Math.Max(rightMargin, num5);
			}
			else if (num2 > 180f && num2 < 360f)
			{
				leftMargin = Math.Max(leftMargin, num5);
			}
			// At 180 degrees this equals num, and at 0 degrees it equals num minus twice the
			// radius.
			float num6 = num - (GetRadius() + (float)Math.Cos(num3) * GetRadius());
			bottomMargin = Math.Max(bottomMargin, num6);
		}
		ClampMargins();
	}

	private void ClampMargins()
	{
		RectangleF rectangleF = plotArea;
		// This is the slack on each side when the circle is centered; a width of 400 with a radius
		// of 150 gives 50, and it is used only if both margins are smaller.
		float num = (rectangleF.Width - GetRadius() * 2f) / 2f;
		RectangleF rectangleF2 = plotArea;
		float num2 = (rectangleF2.Height - GetRadius() * 2f) / 2f;
		if (leftMargin < num && rightMargin < num)
		{
			leftMargin = num;
			rightMargin = num;
		}
		if (topMargin < num2 && bottomMargin < num2)
		{
			topMargin = num2;
			bottomMargin = num2;
		}
	}
}
