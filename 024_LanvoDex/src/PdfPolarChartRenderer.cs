/*
 * Draws a polar chart plane in which a category value becomes an angle and a numeric value becomes
 * a radius around the plot centre. GetPolarPoint does that mapping, and the category spokes, axis
 * labels and grid polygons are all placed through it. MeasurePaddings sizes the paddings from the
 * category label boxes and then AdjustPaddings centres the circle when the space allows. Radius,
 * the per-unit scales and the origin are recomputed on every read from the plot size, the paddings
 * and the axis scales.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PdfPolarChartRenderer : ChartPlaneBase
{
	internal PdfPolarChartRenderer(IPolarHost modelsRef, IChartSeriesSource seriesSource, RectangleF bounds, bool isInLayout)
		: base(modelsRef.DmlChartModels, modelsRef.DataProvider, seriesSource, bounds, isInLayout)
	{
		InitChartRenderer();
	}

	public override PointF GetAbsPoint(float x, float y)
	{
		// IsCategoryFirst decides which coordinate is the category, so the other one is used as
		// the value.
		if (IsCategoryFirst)
		{
			return GetPolarPoint(x, y);
		}
		return GetPolarPoint(y, x);
	}

	private PointF GetPolarPoint(float categoryValue, float value)
	{
		// Both inputs are shifted so that each scale minimum maps to angle 0 and radius 0.
		categoryValue -= CatAxis.Scale.Min;
		value -= NumberAxis.Scale.Min;

		// A zero value returns the origin directly rather than building a zero-sized arc.
		if (AngleHelper.IsZero(value))
		{
			return GetAbsOrigin();
		}
		// With a category span of 4, DegreesPerUnit is 90, so a category 1 above the minimum lands
		// at 90 degrees.
		float angle = categoryValue * DegreesPerUnit;
		float radius = value * RadiusPerUnit;
		PointF origin = GetAbsOrigin();
		RectangleF rect = new RectangleF(origin.X - radius, origin.Y - radius, radius * 2, radius * 2);
		// The point is read from the end of an arc that starts at -90 and sweeps by the angle; the
		// label placement below treats angle 0 as the top and 0 to 180 as the right side.
		PolarArcGeometry arc = new PolarArcGeometry(rect, -90, angle);
		return arc.EndPoint;
	}

	public override PointF GetAbsOrigin()
	{
		// The plot centre, offset by the left and top paddings.
		return new PointF(PaddingLeft + PlotWidth / 2, PaddingTop + PlotHeight / 2);
	}

	protected override AxisLabel DrawCategoryAxis()
	{
		PointF origin = GetAbsOrigin();

		AxisLabel group = new AxisLabel();
		Context.BeginGroup(group);

		// spokes from the origin to the outer circle, one per category
		ChartSeries[] axisItems = CatAxis.Scale.MajorItems;

		for (int i = 0; i < axisItems.Length; i++)
		{
			ChartSeries item = axisItems[i];

			// Each spoke runs to the value-axis maximum, which is the outer circle, and is drawn
			// with the value axis line format.
			PointF end = GetPolarPoint(item.Value, NumberAxis.Scale.Max);
			DrawLine(origin, end, NumberAxis.LineFormat);
			AddAxisLabel(item, false);
		}

		Context.EndGroup();
		return group;
	}

	protected override AxisLabel DrawValueAxisLabels()
	{
		AxisLabel group = new AxisLabel();
		Context.BeginGroup(group);

		for (int i = 0; i < NumberAxis.Scale.MajorItems.Length; i++)
		{
			// Only every LabelInterval-th value label is added, thinning labels that would crowd
			// the radius.
			if (i % LabelInterval != 0)
			{
				continue;
			}
			AddAxisLabel(NumberAxis.Scale.MajorItems[i], true);
		}

		Context.EndGroup();
		return group;
	}

	protected override void DrawAxisLabel(ChartSeries item, bool isValueAxis)
	{
		AxisModel axis = isValueAxis ? NumberAxis : CatAxis;
		// Value labels use the category maximum, which is a full span of 360 degrees, so they sit
		// on the vertical line above the origin.
		float categoryValue = isValueAxis ? CatAxis.Scale.Max : item.Value;
		float value = isValueAxis ? item.Value : NumberAxis.Scale.Max;

		PointF point = GetPolarPoint(categoryValue, value);
		PointF location = point;
		TextElement text = item.CreateText(Context.FontConverter, axis.TextProperties, axis.LineFormat, Context);
		RectangleF textRect = text.GetRect();

		if (isValueAxis)
		{
			// Value labels sit to the left of their point, offset by TextOffset and centred
			// vertically.
			location = new PointF(point.X - (textRect.Width + NumberAxis.TextOffset), point.Y - textRect.Height / 2);
		}
		else
		{
			float angleDegree = (item.Value - CatAxis.Scale.Min) * DegreesPerUnit;

			// Category labels are placed by side: above the point at 0, to its right between 0 and
			// 180, below it at 180, and to its left between 180 and 360; an angle of exactly 360
			// keeps the raw point.
			if (angleDegree == 0)
			{
				location = new PointF(point.X - textRect.Width / 2, point.Y - (textRect.Height + CatAxis.TextOffset));
			}
			else if (angleDegree > 0 && angleDegree < 180)
			{
				location = new PointF(point.X + CatAxis.TextOffset, point.Y - textRect.Height / 2);
			}
			else if (angleDegree == 180)
			{
				location = new PointF(point.X - textRect.Width / 2, point.Y + CatAxis.TextOffset);
			}
			else if (angleDegree > 180 && angleDegree < 360)
			{
				location = new PointF(point.X - textRect.Width - CatAxis.TextOffset, point.Y - textRect.Height / 2);
			}
		}

		text.Shape.Transform.Translate(location.X, location.Y);
		Context.Elements.Add(text.Shape);
	}

	/// <summary>
	/// Draws nothing, so this plane has no border.
	/// </summary>
	protected override void DrawPlaneBorder()
	{
	}

	protected override void DrawGridLines()
	{
		// Minor grid polygons are added before the major ones, so the majors come later in the
		// element order.
		if (NumberAxis.MinorGridLines != null)
		{
			DrawGridLines(false);
		}

		if (NumberAxis.MajorGridLines != null)
		{
			DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool isMajor)
	{
		ChartSeries[] radiusItems = isMajor ? NumberAxis.Scale.MajorItems : NumberAxis.Scale.MinorItems;
		AxisSeries gridLines = isMajor ? NumberAxis.MajorGridLines : NumberAxis.MinorGridLines;

		foreach (ChartSeries radiusItem in radiusItems)
		{
			// Each ring is a polygon with one vertex per major category at that radius, not a true
			// circle.
			PointF[] points = new PointF[CatAxis.Scale.MajorItems.Length];
			for (int j = 0; j < CatAxis.Scale.MajorItems.Length; j++)
			{
				ChartSeries catItem = CatAxis.Scale.MajorItems[j];
				points[j] = GetPolarPoint(catItem.Value, radiusItem.Value);
			}
			DrawGridPolygon(points, gridLines, isMajor);
		}
	}

	protected override void MeasurePaddings()
	{
		// The top padding reserves one label height plus the text offset for the label at angle 0.
		float top = CatAxis.LabelHeight + CatAxis.TextOffset;
		PaddingTop = top;

		ChartSeries[] axisItems = CatAxis.Scale.MajorItems;

		for (int i = 0; i < axisItems.Length; i++)
		{
			ChartSeries item = axisItems[i];

			float angleDegree = (item.Value - CatAxis.Scale.Min) * DegreesPerUnit;
			double angleRadian = AngleHelper.ToRadian(angleDegree);

			TextElement text = item.CreateText(Context.FontConverter, CatAxis.TextProperties, CatAxis.LineFormat, Context);
			RectangleF textRect = text.GetRect();
			float currentWidth = textRect.Width + CatAxis.TextOffset;

			if (angleDegree == 0 || angleDegree == 180)
			{
				// Labels at 0 and 180 are centred on their point, so only the half width that
				// extends past the radius counts toward the side paddings.
				PaddingLeft = Math.Max(PaddingLeft, currentWidth / 2 - Radius);
				PaddingRight = Math.Max(PaddingRight, currentWidth / 2 - Radius);
			}

			// The horizontal room beside the label point is Radius minus |sin|·Radius; at 90
			// degrees that room is 0, so the whole width plus offset overflows.
			float overflow = currentWidth - (Radius - (float)Math.Abs(Math.Sin(angleRadian)) * Radius);

			if (angleDegree > 0 && angleDegree < 180)
			{
				PaddingRight = Math.Max(PaddingRight, overflow);
			}
			else if (angleDegree > 180 && angleDegree < 360)
			{
				PaddingLeft = Math.Max(PaddingLeft, overflow);
			}

			// At 180 degrees cos is -1 and bottom equals top; at 0 it is top minus 2·Radius, which
			// is negative, and Math.Max ignores it.
			float bottom = top - (Radius + (float)Math.Cos(angleRadian) * Radius);
			PaddingBottom = Math.Max(PaddingBottom, bottom);
		}

		AdjustPaddings();
	}

	private void AdjustPaddings()
	{
		// A negative radius resets all paddings to 0 before the centring checks below.
		if (Radius < 0)
		{
			PaddingLeft = 0;
			PaddingRight = 0;
			PaddingTop = 0;
			PaddingBottom = 0;
		}

		// The leftover width split evenly; for a width of 300 and a radius of 100 this gives 50
		// per side.
		float horizontal = (Bounds.Width - Radius * 2) / 2;
		float vertical = (Bounds.Height - Radius * 2) / 2;

		// Both sides are raised to the even split only when both measured paddings fit under it,
		// which centres the circle horizontally.
		if (PaddingLeft < horizontal && PaddingRight < horizontal)
		{
			PaddingLeft = horizontal;
			PaddingRight = horizontal;
		}

		if (PaddingTop < vertical && PaddingBottom < vertical)
		{
			PaddingTop = vertical;
			PaddingBottom = vertical;
		}
	}

	public override DmlChartPlaneType PlaneType
	{
		get { return DmlChartPlaneType.Polar; }
	}

	internal float Radius
	{
		get
		{
			// Half the smaller plot dimension, so the circle fits both ways.
			return PlotWidth > PlotHeight ? PlotHeight / 2 : PlotWidth / 2;
		}
	}

	private float ValueLabelStep
	{
		get
		{
			// The spacing between value labels: 6 major items give 5 gaps.
			return Radius / (NumberAxis.Scale.MajorItems.Length - 1);
		}
	}

	private int LabelInterval
	{
		get
		{
			return ChartMath.GetLabelInterval(ValueLabelStep, NumberAxis.TextProperties, Context);
		}
	}

	private float RadiusPerUnit
	{
		get
		{
			// The pixels of radius per value unit, so the scale maximum reaches Radius.
			return Radius / NumberAxis.Scale.Span;
		}
	}

	private float DegreesPerUnit
	{
		get
		{
			// The degrees per category unit, so the full category span makes one turn.
			return 360f / CatAxis.Scale.Span;
		}
	}
}
