using System;
using System.Drawing;

internal class PolarPlaneRenderer : ChartPlaneRendererBase
{
	internal PolarPlaneRenderer(ChartAxis categoryAxisPlane, ChartAxis valueAxisPlane, ChartRenderContext context, RectangleF bounds, bool swapAxes)
		: base(categoryAxisPlane, valueAxisPlane, context, bounds)
	{
		Initialize(swapAxes);
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType GetPlaneType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
	}

	internal float GetRadius()
	{
		// Half the smaller plot side keeps the whole circle inside the plot; for example, a 400 by
		// 300 plot gives radius 150.
		if (GetPlotWidth() > GetPlotHeight())
		{
			return GetPlotHeight() / 2f;
		}
		return GetPlotWidth() / 2f;
	}

	private float GetTickSpacing()
	{
		// n value-axis items leave n-1 gaps along the radius; for example, radius 150 with 6 items
		// gives 30 per tick.
		return GetRadius() / (float)(valueAxis.GetItems().Length - 1);
	}

	private int GetLabelInterval()
	{
		return TickCalculator.GetInterval(GetTickSpacing(), valueAxis.GetTextFormat(), renderContext);
	}

	private float GetValueScale()
	{
		// Pixels per value unit; for example, radius 150 over a value span of 75 gives 2.
		return GetRadius() / valueAxis.GetSpan();
	}

	private float GetAngleStep()
	{
		// Degrees per category unit; for example, a category span of 4 gives 90 degrees per step.
		return 360f / (float)categoryAxis.GetSpan();
	}

	public override PointF TransformPoint(float first, float second)
	{
		// With isSwapped, the first argument is the angle and the second is the radius; otherwise
		// the roles are reversed.
		return ToPolarPoint(isSwapped ? first : second, isSwapped ? second : first);
	}

	private PointF ToPolarPoint(float angleValue, float radiusValue)
	{
		// Both values are shifted by their axis minimum, so each minimum maps to the start angle
		// or the centre.
		angleValue -= categoryAxis.GetMinimum();
		radiusValue -= valueAxis.GetMinimum();
		// A zero radius returns the centre directly instead of building a zero-sized circle.
		if (ColorMath.IsZero(radiusValue))
		{
			return GetCenter();
		}
		float num = angleValue * GetAngleStep();
		float num2 = radiusValue * GetValueScale();
		PointF pointF = GetCenter();
		// The arc starts at -90 degrees, the top, and sweeps num degrees around a circle of radius
		// num2. Its end point is the result; for example, a value of 1 with a 90-degree step ends
		// one sweep of 90 degrees from the top.
		RectangleF rectangle = new RectangleF(pointF.X - num2, pointF.Y - num2, num2 * 2f, num2 * 2f);
		EllipseArc arc = new EllipseArc(rectangle, -90.0, num);
		return arc.GetEndPoint();
	}

	public override PointF GetCenter()
	{
		return new PointF(leftMargin + GetPlotWidth() / 2f, topMargin + GetPlotHeight() / 2f);
	}

	protected override void DrawPlane()
	{
		PointF center = GetCenter();
		ChartSeries[] array = categoryAxis.GetItems();
		// Each category gets a spoke from the centre out to the value-axis maximum, followed by
		// its label.
		foreach (ChartSeries item in array)
		{
			PointF point = ToPolarPoint(item.GetValue(), valueAxis.GetMaximum());
			DrawLine(center, point, valueAxis.GetLineFormat());
			RenderItem(item, false);
		}
	}

	protected override void DrawAllSeries()
	{
		for (int i = 0; i < valueAxis.GetItems().Length; i++)
		{
			// Only every GetLabelInterval-th tick is labelled; for example, an interval of 2
			// labels indices 0, 2 and 4.
			if (i % GetLabelInterval() == 0)
			{
				RenderItem(valueAxis.GetItems()[i], true);
			}
		}
	}

	protected override void DrawSeriesItem(ChartSeries item, bool isValueAxis)
	{
		ChartAxis axis = ((!isValueAxis) ? categoryAxis : valueAxis);
		// Value labels sit along the spoke at the category maximum, while category labels sit on
		// the outer rim at their own angle.
		float angleValue = isValueAxis ? categoryAxis.GetMaximum() : item.GetValue();
		float radiusValue = isValueAxis ? item.GetValue() : valueAxis.GetMaximum();
		PointF pointF = ToPolarPoint(angleValue, radiusValue);
		PointF pointF2 = pointF;
		ChartLabel label = item.CreateLabel(renderContext.GetGraphics(), axis.GetTextFormat(), axis.GetLineFormat(), renderContext);
		if (isValueAxis)
		{
			// A value label is placed to the left of its point, centred vertically.
			pointF2 = new PointF(pointF.X - (label.GetBounds().Width + axisLabelSpacing), pointF.Y - label.GetBounds().Height / 2f);
		}
		else
		{
			float angle = (item.GetValue() - categoryAxis.GetMinimum()) * GetAngleStep();
			// Angles of 0 (top), between 0 and 180 (right), exactly 180 (bottom), and between 180
			// and 360 (left) each get their own offset. Any other angle leaves the label's corner
			// at the point.
			if (angle == 0f)
			{
				pointF2 = new PointF(pointF.X - label.GetBounds().Width / 2f, pointF.Y - (label.GetBounds().Height + labelSpacing));
			}
			else if (angle > 0f && angle < 180f)
			{
				pointF2 = new PointF(pointF.X + labelSpacing, pointF.Y - label.GetBounds().Height / 2f);
			}
			else if (angle == 180f)
			{
				pointF2 = new PointF(pointF.X - label.GetBounds().Width / 2f, pointF.Y + labelSpacing);
			}
			else if (angle > 180f && angle < 360f)
			{
				pointF2 = new PointF(pointF.X - label.GetBounds().Width - labelSpacing, pointF.Y - label.GetBounds().Height / 2f);
			}
		}
		// The label shape is moved to its final position before it joins the drawables.
		label.GetShape().GetTransform().Translate(pointF2.X, pointF2.Y);
		renderContext.GetDrawables().Add(label.GetShape());
	}

	protected override void ResetState()
	{
	}

	protected override void RenderAllGroups()
	{
		// Minor grid lines are drawn before major ones.
		if (valueAxis.GetMinorGridLines() != null)
		{
			DrawGridLines(false);
		}
		if (valueAxis.GetMajorGridLines() != null)
		{
			DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool major)
	{
		ChartSeries[] array = (major ? valueAxis.GetItems() : valueAxis.GetMinorItems());
		GridLineFormat format = ((!major) ? valueAxis.GetMinorGridLines() : valueAxis.GetMajorGridLines());
		foreach (ChartSeries tick in array)
		{
			// Each tick ring is a polygon through that tick's value at every category angle; for
			// example, 5 categories give a pentagon rather than a circle.
			PointF[] points = new PointF[categoryAxis.GetItems().Length];
			for (int j = 0; j < categoryAxis.GetItems().Length; j++)
			{
				ChartSeries category = categoryAxis.GetItems()[j];
				PointF point = ToPolarPoint(category.GetValue(), tick.GetValue());
				points[j] = point;
			}
			DrawPolygon(points, format, major);
		}
	}

	protected override void ComputeLayout()
	{
		// The top margin reserves labelOffset plus labelSpacing for the label at angle 0.
		float num = labelOffset + labelSpacing;
		topMargin = num;
		ChartSeries[] array = categoryAxis.GetItems();
		foreach (ChartSeries item in array)
		{
			float num2 = (item.GetValue() - categoryAxis.GetMinimum()) * GetAngleStep();
			double rad = ColorMath.ToRadians(num2);
			ChartLabel label = item.CreateLabel(renderContext.GetGraphics(), categoryAxis.GetTextFormat(), categoryAxis.GetLineFormat(), renderContext);
			float num3 = label.GetBounds().Width + labelSpacing;
			// Labels at the top or bottom overhang by half their width on both sides, so only the
			// part beyond the radius needs margin.
			if (num2 == 0f || num2 == 180f)
			{
				leftMargin = Math.Max(leftMargin, num3 / 2f - GetRadius());
				rightMargin = Math.Max(rightMargin, num3 / 2f - GetRadius());
			}
			// Side labels need their width minus the horizontal slack between the rim point and
			// the circle's bounding edge. For example, R=100 at 30 degrees leaves a slack of 50,
			// so an 80-wide label needs 30.
			float num4 = num3 - (GetRadius() - (float)Math.Abs(Math.Sin(rad)) * GetRadius());
			if (num2 > 0f && num2 < 180f)
			{
				rightMargin = Math.Max(rightMargin, num4);
			}
			else if (num2 > 180f && num2 < 360f)
			{
				leftMargin = Math.Max(leftMargin, num4);
			}
			// The vertical slack below the point is R+cos·R; at 180 degrees it is 0, so the full
			// num is needed at the bottom.
			float num5 = num - (GetRadius() + (float)Math.Cos(rad) * GetRadius());
			bottomMargin = Math.Max(bottomMargin, num5);
		}
		AdjustMargins();
	}

	private void AdjustMargins()
	{
		RectangleF rectangle = plotArea;
		// This is the space left on each side once the circle is centred; for example, a width of
		// 400 with radius 150 leaves 50.
		float num = (rectangle.Width - GetRadius() * 2f) / 2f;
		RectangleF rectangle2 = plotArea;
		float num2 = (rectangle2.Height - GetRadius() * 2f) / 2f;
		// When both opposite margins fit inside that space, both are set to it, which centres the
		// circle; otherwise the computed margins stay.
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
