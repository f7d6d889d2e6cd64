/*
 * Lays out and draws a polar chart, where category values become angles around a circle and
 * value-axis values become distances from its center. ToPolarPoint turns a category/value pair
 * into a canvas point, and the spokes, grid rings and label placement all go through it.
 * ComputeBounds widens the margins so category labels fit outside the circle, and CenterInBounds
 * then centers the circle when there is room. GetCenter reads the left and top margins, so they
 * need to be set before points are computed.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class RadialChartPlane : ChartPlane
{
	internal RadialChartPlane(ChartAxis A_0, ChartAxis A_1, ChartContext A_2, RectangleF A_3, bool A_4)
		: base(A_0, A_1, A_2, A_3)
	{
		SetAxesSwapped(A_4);
	}

	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Polar;
	}

	/// <summary>
	/// Half the smaller side, so the circle fits the plane; a 300 by 200 plane gives radius 100.
	/// </summary>
	internal float GetRadius()
	{
		if (GetWidth() > GetHeight())
		{
			return GetHeight() / 2f;
		}
		return GetWidth() / 2f;
	}

	private float GetLabelSpacing()
	{
		// Gap between neighbouring value labels along the radius; radius 100 with 5 labels gives
		// 25.
		return GetRadius() / (float)(valueAxis.GetLabels().Length - 1);
	}

	private int GetLabelInterval()
	{
		return AxisCalculator.GetLabelInterval(GetLabelSpacing(), valueAxis.GetTextFormat(), context);
	}

	private float GetRadiusUnit()
	{
		// Pixels per value unit; radius 100 over 4 divisions gives 25.
		return GetRadius() / (float)valueAxis.GetDivisionCount();
	}

	private float GetAngleStep()
	{
		// Degrees per category unit; 4 divisions give 90 degrees.
		return 360f / (float)categoryAxis.GetDivisionCount();
	}

	public override PointF ToPlanePoint(float A_0, float A_1)
	{
		// When the axes are swapped, the first coordinate is the category (the angle); otherwise
		// the second one is.
		if (axesSwapped)
		{
			return ToPolarPoint(A_0, A_1);
		}
		return ToPolarPoint(A_1, A_0);
	}

	private PointF ToPolarPoint(float A_0, float A_1)
	{
		// Shifting by each axis minimum puts the lowest category at the arc start and the lowest
		// value at the center.
		A_0 -= categoryAxis.GetMinimum();
		A_1 -= valueAxis.GetMinimum();
		// A zero radius would give an empty arc rectangle, so the center is returned directly.
		if (ColorMath.IsZero(A_1))
		{
			return GetCenter();
		}
		float num = A_0 * GetAngleStep();
		float num2 = A_1 * GetRadiusUnit();
		PointF pointF = GetCenter();
		// Square around a circle of this radius; the arc starts at the top (-90) and sweeps the
		// angle, so its end point is the data point. Value offset 2 at 25 px per unit gives radius
		// 50, and category offset 1 at 90 degrees per unit gives a quarter-turn sweep.
		RectangleF A_2 = new RectangleF(pointF.X - num2, pointF.Y - num2, num2 * 2f, num2 * 2f);
		ArcShape arc = new ArcShape(A_2, -90.0, num);
		return arc.GetEndPoint();
	}

	public override PointF GetCenter()
	{
		return new PointF(leftMargin + GetWidth() / 2f, topMargin + GetHeight() / 2f);
	}

	protected override void RenderPlane()
	{
		PointF pointF = GetCenter();
		ChartLabel[] array = categoryAxis.GetLabels();
		// Each category gets a spoke from the center out to the maximum value ring, followed by
		// its label.
		for (int i = 0; i < array.Length; i++)
		{
			ChartLabel label = array[i];
			PointF a_ = ToPolarPoint(label.GetValue(), valueAxis.GetMaximum());
			DrawLine(pointF, a_, valueAxis.GetFormat());
			DrawLabel(label, false);
		}
	}

	protected override void LayoutSeries()
	{
		for (int i = 0; i < valueAxis.GetLabels().Length; i++)
		{
			// Only every interval-th value label is drawn to thin crowded labels; index 0 is
			// always drawn.
			if (i % GetLabelInterval() == 0)
			{
				DrawLabel(valueAxis.GetLabels()[i], true);
			}
		}
	}

	protected override void DrawSeries(ChartLabel A_0, bool A_1)
	{
		// A value label sits on the spoke at the category maximum, at its own radius; a category
		// label sits on the outer ring.
		ChartAxis axis = ((!A_1) ? categoryAxis : valueAxis);
		float angleValue = (A_1 ? categoryAxis.GetMaximum() : A_0.GetValue());
		float radiusValue = (A_1 ? A_0.GetValue() : valueAxis.GetMaximum());
		PointF pointF = ToPolarPoint(angleValue, radiusValue);
		PointF A_2 = pointF;
		ChartText obj = A_0.CreateText(context.GetGraphics(), axis.GetTextFormat(), axis.GetFormat(), context);
		if (!A_1)
		{
			float num = (A_0.GetValue() - categoryAxis.GetMinimum()) * GetAngleStep();
			// Placement by angle: at 0 the label goes above the point, between 0 and 180 to its
			// right, at 180 below, and between 180 and 360 to its left.
			if (num == 0f)
			{
				A_2 = new PointF(pointF.X - obj.GetBounds().Width / 2f, pointF.Y - (obj.GetBounds().Height + labelSpacing));
			}
			else if (num > 0f && num < 180f)
			{
				A_2 = new PointF(pointF.X + labelSpacing, pointF.Y - obj.GetBounds().Height / 2f);
			}
			else if (num == 180f)
			{
				A_2 = new PointF(pointF.X - obj.GetBounds().Width / 2f, pointF.Y + labelSpacing);
			}
			else if (num > 180f && num < 360f)
			{
				A_2 = new PointF(pointF.X - obj.GetBounds().Width - labelSpacing, pointF.Y - obj.GetBounds().Height / 2f);
			}
		}
		else
		{
			A_2 = new PointF(pointF.X - (obj.GetBounds().Width + labelOffset), pointF.Y - obj.GetBounds().Height / 2f);
		}
		obj.GetElement().GetTransform().Translate(A_2.X, A_2.Y);
		context.GetCanvas().Add((ChartElement)obj.GetElement());
	}

	protected override void ResetState()
	{
	}

	protected override void DrawAxes()
	{
		// Minor rings are drawn first, so major rings end up on top.
		if (valueAxis.GetMinorGridlines() != null)
		{
			DrawGrid(false);
		}
		if (valueAxis.GetMajorGridlines() != null)
		{
			DrawGrid(true);
		}
	}

	private void DrawGrid(bool A_0)
	{
		ChartLabel[] array;
		ChartLineFormat obj;
		if (A_0)
		{
			array = valueAxis.GetLabels();
			obj = valueAxis.GetMajorGridlines();
		}
		else
		{
			array = valueAxis.GetMinorLabels();
			obj = valueAxis.GetMinorGridlines();
		}
		for (int j = 0; j < array.Length; j++)
		{
			ChartLabel ring = array[j];
			// One point per category at this ring's radius; together they form the ring passed to
			// DrawGridLines.
			PointF[] A_ = new PointF[categoryAxis.GetLabels().Length];
			for (int i = 0; i < categoryAxis.GetLabels().Length; i++)
			{
				ChartLabel label = categoryAxis.GetLabels()[i];
				PointF pointF = ToPolarPoint(label.GetValue(), ring.GetValue());
				A_[i] = pointF;
			}
			DrawGridLines(A_, obj, A_0);
		}
	}

	protected override void ComputeBounds()
	{
		float a_ = headerHeight + labelSpacing;
		topMargin = a_;
		ChartLabel[] array = categoryAxis.GetLabels();
		foreach (ChartLabel label in array)
		{
			float num = (label.GetValue() - categoryAxis.GetMinimum()) * GetAngleStep();
			double num2 = ColorMath.ToRadians(num);
			ChartText obj = label.CreateText(context.GetGraphics(), categoryAxis.GetTextFormat(), categoryAxis.GetFormat(), context);
			float num3 = obj.GetBounds().Width + labelSpacing;
			// Labels at the top or bottom are centered on their point, so half their width may
			// stick out past each side of the circle.
			if (num == 0f || num == 180f)
			{
				leftMargin = Math.Max(leftMargin, num3 / 2f - GetRadius());
				rightMargin = Math.Max(rightMargin, num3 / 2f - GetRadius());
			}
			// Label width minus the horizontal gap from the point to the circle's edge; at 90
			// degrees the sine is 1, so the full width is reserved.
			float val = num3 - (GetRadius() - (float)Math.Abs(Math.Sin(num2)) * GetRadius());
			if (num > 0f && num < 180f)
			{
				rightMargin = Math.Max(rightMargin, val);
			}
			else if (num > 180f && num < 360f)
			{
				leftMargin = Math.Max(leftMargin, val);
			}
			// At 180 degrees the cosine is -1, so the bottom gets the same header-plus-spacing as
			// the top.
			float val2 = a_ - (GetRadius() + (float)Math.Cos(num2) * GetRadius());
			bottomMargin = Math.Max(bottomMargin, val2);
		}
		CenterInBounds();
	}

	private void CenterInBounds()
	{
		// Slack left on each side when the circle is centered; it replaces both margins only when
		// both are smaller than it.
		float num = (bounds.Width - GetRadius() * 2f) / 2f;
		float num2 = (bounds.Height - GetRadius() * 2f) / 2f;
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
