/*
 * Maps data values to points on a circle and draws a polar chart plane: category values set the
 * angle, counted from the -90 degree start of an ellipse arc, and value-axis values set the
 * distance from the centre. Every point, spoke, grid ring and label position is worked out through
 * ToPolarPoint, so each depends on Radius, Center, AngleStep and RadialUnit. ComputeBounds widens
 * the margins so category labels fit around the circle, then NormalizeMargins centres the circle
 * where the labels leave room.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartRenderer : ChartRendererBase
{
	/// <summary>
	/// The swap flag decides which MapToPoint argument is read as the angle and which as the
	/// radius.
	/// </summary>
	internal PolarChartRenderer(ChartAxis axisX, ChartAxis axisY, ChartContext chartContext, RectangleF plotBounds, bool swap)
		: base(axisX, axisY, chartContext, plotBounds)
	{
		this.SetSwapCoordinates(swap);
	}

	public override DmlChartPlaneType ChartPlaneType()
	{
		return DmlChartPlaneType.Polar;
	}

	/// <summary>
	/// Half the smaller plot side, so the full circle fits; a 300 by 200 plot gives a radius of
	/// 100.
	/// </summary>
	internal float Radius()
	{
		if (this.PlotWidth() > this.PlotHeight())
		{
			return this.PlotHeight() / 2f;
		}
		return this.PlotWidth() / 2f;
	}

	/// <summary>
	/// The number of major ticks less one is the count of gaps between them along the radius.
	/// </summary>
	private float RadialTickSpacing()
	{
		return this.Radius() / (float)(valueAxis.MajorTicks().Length - 1);
	}

	private int LabelInterval()
	{
		return TickCalculator.ComputeLabelInterval(this.RadialTickSpacing(), valueAxis.TextProperties(), context);
	}

	private float RadialUnit()
	{
		return this.Radius() / (float)valueAxis.DivisionCount();
	}

	/// <summary>
	/// Degrees per category division; six divisions give 60 degrees each.
	/// </summary>
	private float AngleStep()
	{
		return 360f / (float)categoryAxis.DivisionCount();
	}

	public override PointF MapToPoint(float x, float y)
	{
		if (swapCoordinates)
		{
			return this.ToPolarPoint(x, y);
		}
		// Without swap, y is the angle value and x the radial value.
		return this.ToPolarPoint(y, x);
	}

	private PointF ToPolarPoint(float angleValue, float radialValue)
	{
		// Offsetting by each axis minimum puts the category minimum at the start angle and the
		// value minimum at the centre.
		angleValue -= categoryAxis.Minimum();
		radialValue -= valueAxis.Minimum();
		// A zero radial offset returns the centre at once rather than building a zero-size arc.
		if (MathUtil.IsZero((double)radialValue))
		{
			return this.Center();
		}
		// With category minimum 0, AngleStep 60 and RadialUnit 10, the values (2, 5) give 120
		// degrees at 50 units out.
		float num = angleValue * this.AngleStep();
		float num2 = radialValue * this.RadialUnit();
		PointF pointF = this.Center();
		// A square of side 2r around the centre, so the arc's end point lies on a circle of radius
		// num2.
		RectangleF rect = new RectangleF(pointF.X - num2, pointF.Y - num2, num2 * 2f, num2 * 2f);
		EllipseArc arc = new EllipseArc(rect, -90.0, (double)num);
		return arc.EndPoint();
	}

	public override PointF Center()
	{
		return new PointF(leftMargin + this.PlotWidth() / 2f, topMargin + this.PlotHeight() / 2f);
	}

	protected override void DrawCategories()
	{
		PointF pointF = this.Center();
		AxisTick[] array = categoryAxis.MajorTicks();
		for (int num = 0; num < array.Length; num++)
		{
			AxisTick tick = array[num];
			// Each spoke runs from the centre to the ring at the value-axis maximum.
			PointF pointF2 = this.ToPolarPoint(tick.Value(), valueAxis.Maximum());
			this.DrawLine(pointF, pointF2, valueAxis.Format());
			this.DrawSeriesLabel(tick, false);
		}
	}

	protected override void DrawMarkers()
	{
		for (int num = 0; num < valueAxis.MajorTicks().Length; num++)
		{
			// Only every LabelInterval-th major value tick gets a label, counting from the first.
			if (num % this.LabelInterval() == 0)
			{
				this.DrawSeriesLabel(valueAxis.MajorTicks()[num], true);
			}
		}
	}

	protected override void DrawSeriesLabel(AxisTick tick, bool isValueLabel)
	{
		ChartAxis axis = isValueLabel ? valueAxis : categoryAxis;
		// Value labels sit along the ray at the category maximum; category labels sit on the outer
		// ring.
		float angleValue = isValueLabel ? categoryAxis.Maximum() : tick.Value();
		float radialValue = isValueLabel ? tick.Value() : valueAxis.Maximum();
		PointF pointF = this.ToPolarPoint(angleValue, radialValue);
		PointF pointF2 = pointF;
		LabelLayout label = tick.CreateLabel(context.TextMeasurer(), axis.TextProperties(), axis.Format(), context);
		if (isValueLabel)
		{
			pointF2 = new PointF(pointF.X - (label.Bounds().Width + tickLength), pointF.Y - label.Bounds().Height / 2f);
		}
		else
		{
			float angle = (tick.Value() - categoryAxis.Minimum()) * this.AngleStep();
			// Exact comparisons: at exactly 0 or 180 degrees the label is centred above or below
			// the point, on the right half it starts right of the point, on the left half it ends
			// left of it; any other angle leaves the label at the point.
			if (angle == 0f)
			{
				pointF2 = new PointF(pointF.X - label.Bounds().Width / 2f, pointF.Y - (label.Bounds().Height + labelSpacing));
			}
			else if (angle > 0f && angle < 180f)
			{
				pointF2 = new PointF(pointF.X + labelSpacing, pointF.Y - label.Bounds().Height / 2f);
			}
			else if (angle == 180f)
			{
				pointF2 = new PointF(pointF.X - label.Bounds().Width / 2f, pointF.Y + labelSpacing);
			}
			else if (angle > 180f && angle < 360f)
			{
				pointF2 = new PointF(pointF.X - label.Bounds().Width - labelSpacing, pointF.Y - label.Bounds().Height / 2f);
			}
		}
		label.Shape().Transform().Translate(pointF2.X, pointF2.Y);
		context.Shapes().Add((ChartShape)label.Shape());
	}

	protected override void ClearLayout()
	{
	}

	protected override void DrawAxisLabels()
	{
		// Minor grid lines are drawn first, so major lines are drawn after them.
		if (valueAxis.MinorGridLines() != null)
		{
			this.DrawGridLines(false);
		}
		if (valueAxis.MajorGridLines() != null)
		{
			this.DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool major)
	{
		AxisTick[] ticks = major ? valueAxis.MajorTicks() : valueAxis.MinorTicks();
		GridLineFormat format = major ? valueAxis.MajorGridLines() : valueAxis.MinorGridLines();
		for (int i = 0; i < ticks.Length; i++)
		{
			AxisTick tick = ticks[i];
			// Each grid ring is a polygon with one vertex per category tick, so rings have
			// straight edges between spokes.
			PointF[] points = new PointF[categoryAxis.MajorTicks().Length];
			for (int j = 0; j < categoryAxis.MajorTicks().Length; j++)
			{
				AxisTick categoryTick = categoryAxis.MajorTicks()[j];
				points[j] = this.ToPolarPoint(categoryTick.Value(), tick.Value());
			}
			this.DrawPolygon(points, format, major);
		}
	}

	protected override void ComputeBounds()
	{
		// The top margin is reset from the title height, while the other margins only grow through
		// Math.Max.
		float top = titleHeight + labelSpacing;
		topMargin = top;
		AxisTick[] ticks = categoryAxis.MajorTicks();
		for (int i = 0; i < ticks.Length; i++)
		{
			AxisTick tick = ticks[i];
			float angle = (tick.Value() - categoryAxis.Minimum()) * this.AngleStep();
			double radians = MathUtil.ToRadians(angle);
			LabelLayout label = tick.CreateLabel(context.TextMeasurer(), categoryAxis.TextProperties(), categoryAxis.Format(), context);
			float labelWidth = label.Bounds().Width + labelSpacing;
			if (angle == 0f || angle == 180f)
			{
				leftMargin = Math.Max(leftMargin, labelWidth / 2f - this.Radius());
				rightMargin = Math.Max(rightMargin, labelWidth / 2f - this.Radius());
			}
			// A tick at 90 degrees has sine 1, leaving no room, so the whole label width becomes
			// the right margin.
			float overflow = labelWidth - (this.Radius() - (float)Math.Abs(Math.Sin(radians)) * this.Radius());
			if (angle > 0f && angle < 180f)
			{
				rightMargin = Math.Max(rightMargin, overflow);
			}
			else if (angle > 180f && angle < 360f)
			{
				leftMargin = Math.Max(leftMargin, overflow);
			}
			float bottom = top - (this.Radius() + (float)Math.Cos(radians) * this.Radius());
			bottomMargin = Math.Max(bottomMargin, bottom);
		}
		this.NormalizeMargins();
	}

	private void NormalizeMargins()
	{
		// Each of these is the margin that centres the circle; it is used only when both opposite
		// margins are smaller, so sides that labels widened keep their size.
		float a = (bounds.Width - this.Radius() * 2f) / 2f;
		float a2 = (bounds.Height - this.Radius() * 2f) / 2f;
		if (leftMargin < a && rightMargin < a)
		{
			leftMargin = a;
			rightMargin = a;
		}
		if (topMargin < a2 && bottomMargin < a2)
		{
			topMargin = a2;
			bottomMargin = a2;
		}
	}
}
