/*
 * Draws a polar chart plane: horizontal-axis values become angles spread over 360 degrees across
 * that axis's range, and vertical-axis values become distances from the plot center, with swapAxes
 * exchanging those roles for plotted points. Every position goes through GetPolarPoint, which
 * subtracts each axis minimum before scaling. ComputeMargins reserves room for angle labels and
 * AdjustMargins centers the circle; BuildSeriesLayout draws spokes with angle labels,
 * BuildMarkersLayout adds ring labels, and DrawSeriesLabels draws the grid rings.
 */
using System;
using System.Drawing;

internal class PolarChartPlane : ChartPlaneRenderer
{
	internal PolarChartPlane(ChartContext context, ChartOptions options, System.Drawing.RectangleF bounds, bool swapAxes) : base(context.GetHorizontalAxis(), context.GetVerticalAxis(), options, bounds, swapAxes)
	{
		Initialize();
	}

	public override System.Drawing.PointF ValueToPoint(float x, float y)
	{
		float angle = IsSwapped ? x : y;
		float radius = IsSwapped ? y : x;
		return GetPolarPoint(angle, radius);
	}

	private System.Drawing.PointF GetPolarPoint(float angle, float radius)
	{
		// Example: an angle axis of 0 to 12 gives 30 degrees per unit, so 3 maps to 90 degrees; a
		// radius axis of 0 to 100 on a 200-pixel radius puts 50 on a 100-pixel circle, whose arc
		// from -90 degrees ends at the point.
		angle -= HorizontalAxis.GetScale().GetMinimum();
		radius -= VerticalAxis.GetScale().GetMinimum();
		// A zero radius returns the center directly instead of building a zero-size arc rectangle.
		if (AngleConverter.IsZero((double)radius))
		{
			return GetPlotCenter();
		}
		float num = angle * GetDegreesPerUnit();
		float num2 = radius * GetPixelsPerUnit();
		System.Drawing.PointF point = GetPlotCenter();
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(point.X - num2, point.Y - num2, num2 * 2f, num2 * 2f);
		ArcSegment arcRectangle = new ArcSegment(rect, -90.0, num);
		return arcRectangle.GetEndPoint();
	}

	public override System.Drawing.PointF GetCenter()
	{
		return new System.Drawing.PointF(MarginLeft + GetPlotWidth() / 2f, MarginTop + GetPlotHeight() / 2f);
	}

	protected override BandSet BuildSeriesLayout()
	{
		System.Drawing.PointF point = GetPlotCenter();
		BandSet categoryAxisLabelCollection = new BandSet();
		Context.BeginBands(categoryAxisLabelCollection);
		AxisTick[] array = HorizontalAxis.GetScale().GetMajorTicks();
		for (int i = 0; i < array.Length; i++)
		{
			AxisTick categoryValue = array[i];
			// Each spoke runs from the center to the outer ring at the radial axis maximum, drawn
			// with the radial axis line format.
			System.Drawing.PointF pointF = GetPolarPoint(categoryValue.GetValue(), VerticalAxis.GetScale().GetMaximum());
			DrawLine(point, pointF, VerticalAxis.GetFormat());
			AddTickLabel(categoryValue, false);
		}
		Context.EndBands();
		return categoryAxisLabelCollection;
	}

	protected override BandSet BuildMarkersLayout()
	{
		BandSet categoryAxisLabelCollection = new BandSet();
		Context.BeginBands(categoryAxisLabelCollection);
		for (int i = 0; i < VerticalAxis.GetScale().GetMajorTicks().Length; i++)
		{
			// Only every GetLabelStep-th ring tick is labelled, the step coming from the pixel gap
			// between rings and the text style.
			if (i % GetLabelStep() == 0)
			{
				AddTickLabel(VerticalAxis.GetScale().GetMajorTicks()[i], true);
			}
		}
		Context.EndBands();
		return categoryAxisLabelCollection;
	}

	protected override void PositionLabel(AxisTick tick, bool isRadial)
	{
		ChartAxis axis = isRadial ? VerticalAxis : HorizontalAxis;
		// Ring labels sit along the angle axis maximum, which scales to 360 degrees and so shares
		// the minimum's direction; each is placed left of its point and vertically centred.
		float angle = isRadial ? HorizontalAxis.GetScale().GetMaximum() : tick.GetValue();
		float radius = isRadial ? tick.GetValue() : VerticalAxis.GetScale().GetMaximum();
		System.Drawing.PointF anchor = GetPolarPoint(angle, radius);
		System.Drawing.PointF location = anchor;
		TextElement label = tick.CreateLabel(Context.GetGraphics(), axis.GetTextStyle(), axis.GetFormat(), Context);
		if (isRadial)
		{
			location = new System.Drawing.PointF(anchor.X - (label.GetBounds().Width + VerticalAxis.GetLabelSpacing()), anchor.Y - label.GetBounds().Height / 2f);
		}
		else
		{
			float degrees = (tick.GetValue() - HorizontalAxis.GetScale().GetMinimum()) * GetDegreesPerUnit();
			// Angle labels go above the point at 0 degrees, right of it up to 180, below at 180,
			// and left up to 360; at 360 or more no branch matches and the label's corner stays on
			// the point.
			if (degrees == 0f)
			{
				location = new System.Drawing.PointF(anchor.X - label.GetBounds().Width / 2f, anchor.Y - (label.GetBounds().Height + HorizontalAxis.GetLabelSpacing()));
			}
			else if (degrees > 0f && degrees < 180f)
			{
				location = new System.Drawing.PointF(anchor.X + HorizontalAxis.GetLabelSpacing(), anchor.Y - label.GetBounds().Height / 2f);
			}
			else if (degrees == 180f)
			{
				location = new System.Drawing.PointF(anchor.X - label.GetBounds().Width / 2f, anchor.Y + HorizontalAxis.GetLabelSpacing());
			}
			else if (degrees > 180f && degrees < 360f)
			{
				location = new System.Drawing.PointF(anchor.X - label.GetBounds().Width - HorizontalAxis.GetLabelSpacing(), anchor.Y - label.GetBounds().Height / 2f);
			}
		}
		label.GetDrawing().GetTransform().Translate(location.X, location.Y);
		Context.GetCurrentGroup().Add((ChartDrawing)label.GetDrawing());
	}

	protected override void Prepare()
	{
	}

	protected override void DrawSeriesLabels()
	{
		// Minor rings are drawn before major ones, so the major rings come later in drawing order.
		if (VerticalAxis.GetMinorGridLines() != null)
		{
			DrawGridCircles(false);
		}
		if (VerticalAxis.GetMajorGridLines() != null)
		{
			DrawGridCircles(true);
		}
	}

	private void DrawGridCircles(bool major)
	{
		AxisTick[] source = ((!major) ? VerticalAxis.GetScale().GetMinorTicks() : VerticalAxis.GetScale().GetMajorTicks());
		ChartLabel gridLines = ((!major) ? VerticalAxis.GetMinorGridLines() : VerticalAxis.GetMajorGridLines());
		AxisTick[] array = source;
		for (int num = 0; num < array.Length; num++)
		{
			AxisTick radialTick = array[num];
			// Each ring is a polygon joining one point per angle major tick at that ring's radius,
			// not a true circle.
			System.Drawing.PointF[] array2 = new System.Drawing.PointF[HorizontalAxis.GetScale().GetMajorTicks().Length];
			for (int i = 0; i < HorizontalAxis.GetScale().GetMajorTicks().Length; i++)
			{
				AxisTick angleTick = HorizontalAxis.GetScale().GetMajorTicks()[i];
				System.Drawing.PointF pointF = GetPolarPoint(angleTick.GetValue(), radialTick.GetValue());
				array2[i] = pointF;
			}
			DrawGridLine(array2, gridLines, major);
		}
	}

	protected override void ComputeMargins()
	{
		// The top margin always reserves one label height plus spacing; the other margins only
		// grow from their current values.
		float num = HorizontalAxis.GetLabelHeight() + HorizontalAxis.GetLabelSpacing();
		MarginTop = num;
		AxisTick[] array = HorizontalAxis.GetScale().GetMajorTicks();
		for (int i = 0; i < array.Length; i++)
		{
			AxisTick tick = array[i];
			float num2 = (tick.GetValue() - HorizontalAxis.GetScale().GetMinimum()) * GetDegreesPerUnit();
			double num3 = AngleConverter.ToRadians(num2);
			TextElement label = tick.CreateLabel(Context.GetGraphics(), HorizontalAxis.GetTextStyle(), HorizontalAxis.GetFormat(), Context);
			float labelWidth = label.GetBounds().Width + HorizontalAxis.GetLabelSpacing();
			if (num2 == 0f || num2 == 180f)
			{
				MarginLeft = Math.Max(MarginLeft, labelWidth / 2f - GetRadius());
				MarginRight = Math.Max(MarginRight, labelWidth / 2f - GetRadius());
			}
			// Overflow is label width minus the horizontal room between the point and the circle's
			// side: at 90 degrees sin is 1, so the whole label width goes to the right margin.
			float overflow = labelWidth - (GetRadius() - (float)Math.Abs(Math.Sin(num3)) * GetRadius());
			if (num2 > 0f && num2 < 180f)
			{
				MarginRight = Math.Max(MarginRight, overflow);
			}
			else if (num2 > 180f && num2 < 360f)
			{
				MarginLeft = Math.Max(MarginLeft, overflow);
			}
			// R + cos·R is the distance from the point down to the circle's bottom, so at 180
			// degrees the full label height is reserved.
			float num4 = num - (GetRadius() + (float)Math.Cos(num3) * GetRadius());
			MarginBottom = Math.Max(MarginBottom, num4);
		}
		AdjustMargins();
	}

	private void AdjustMargins()
	{
		// A negative radius clears all margins; when both opposite margins are below the slack
		// that centres the circle, both take it, e.g. width 500 with radius 200 gives 50 each.
		if (GetRadius() < 0f)
		{
			MarginLeft = 0f;
			MarginRight = 0f;
			MarginTop = 0f;
			MarginBottom = 0f;
		}
		float num = (Bounds.Width - GetRadius() * 2f) / 2f;
		float num2 = (Bounds.Height - GetRadius() * 2f) / 2f;
		if (MarginLeft < num && MarginRight < num)
		{
			MarginLeft = num;
			MarginRight = num;
		}
		if (MarginTop < num2 && MarginBottom < num2)
		{
			MarginTop = num2;
			MarginBottom = num2;
		}
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType GetPlaneType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
	}

	internal float GetRadius()
	{
		// Half the smaller plot dimension, so the circle fits both ways: 400 by 300 gives 150.
		if (!(GetPlotWidth() > GetPlotHeight()))
		{
			return GetPlotWidth() / 2f;
		}
		return GetPlotHeight() / 2f;
	}

	private float GetTickSpacing()
	{
		// Pixel gap between rings, e.g. radius 150 over the 4 gaps of 5 major ticks gives 37.5.
		return GetRadius() / (float)(VerticalAxis.GetScale().GetMajorTicks().Length - 1);
	}

	private int GetLabelStep()
	{
		return ChartMath.ComputeLabelStep(GetTickSpacing(), VerticalAxis.GetTextStyle(), Context);
	}

	private float GetPixelsPerUnit()
	{
		return GetRadius() / (float)VerticalAxis.GetScale().GetRange();
	}

	private float GetDegreesPerUnit()
	{
		return 360f / (float)HorizontalAxis.GetScale().GetRange();
	}
}
