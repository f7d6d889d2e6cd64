/*
 * Draws a pie or doughnut chart from the first series of the chart model and adds one legend entry
 * per category. RenderPlot shrinks the radius so exploded slices fit, turns each value into a
 * sweep angle, and moves every slice by its own explosion offset. It then builds a closed path for
 * the slice, with the inner arc when there is a hole, and adds a label that uses the same shifted
 * bounds. Slices follow one another: each one starts where the previous sweep ended.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class DoughnutChartRenderer : ChartSeriesBuilder
{
	public DoughnutChartRenderer(DmlChartBase doughnut) : base(doughnut)
	{
		_doughnut = (PieChartModel)doughnut;
	}

	/// <summary>
	/// Only the first series is drawn, and the getter reads it again from the model on each access.
	/// </summary>
	private DataPoint ColorStyle
	{
		get
		{
			return (DataPoint)_doughnut.GetSeriesList()[0];
		}
	}

	private bool IsDoughnut
	{
		get
		{
			return _doughnut.GetChartType() == DmlChartType.DoughnutChart;
		}
	}

	internal override void RenderPlot(IPlaneLayout plane, ChartRenderContext context)
	{
		ChartAreaLayout area = (ChartAreaLayout)plane;
		PointF center = area.Origin();
		float radius = GetRadius(area);
		RectangleF outerBounds = GetCircleBounds(center, radius);
		RectangleF innerBounds = GetHoleBounds(center, radius);
		// With values 1, 1 and 2 the total is 4, so the scale is 90 degrees per unit and the
		// sweeps are 90, 90 and 180.
		float[] values = GetValues(ColorStyle);
		float scale = GetAngleScale(values);
		// GetExplosionOffset adds the 90 back and uses sin for dx and -cos for dy, so explosion
		// directions are measured from the top.
		float startAngle = _doughnut.FirstSliceAngle() - 90;

		for (int i = 0; i < values.Length; i++)
		{
			float sweep = values[i] * scale;
			ParseState2 point = ColorStyle.GetRenderer().GetItem(i);
			// The offset is worked out per slice, so only the slices whose point has a positive
			// explosion move.
			TransformMatrix offset = GetExplosionOffset(startAngle, sweep, radius, point.Offset(), area);
			RectangleF outer = offset.TransformRectangle(outerBounds);
			RectangleF inner = offset.TransformRectangle(innerBounds);
			PathGeometry2 slice = CreateSlicePath(outer, inner, startAngle, sweep);
			TextLayoutHelper.AddSeriesItems(slice, point.GetOrCreateElementConfig(), (ShapeStyleBase)context.StyleResolver().Resolve(), i);
			context.CurrentShape().Add((PathElement2)slice);

			// The label gets the shifted bounds, so it follows an exploded slice.
			LabelLayout label = LabelLayout.CreateFromBounds(i, ColorStyle, (DmlChartBase)_doughnut, context, outer, inner, startAngle, sweep);
			AddLabel(label);

			startAngle += sweep;
		}
	}

	protected override void AddCategoryEntries(LegendLayout legend, ChartRenderContext context)
	{
		string[] values;

		values = GetCategoryNames((DmlChartBase)_doughnut, ColorStyle);
		for (int i = 0; i < values.Length; i++)
		{
			ChartSeriesElement item = ShapeFactory2.CreateRectangle(i, ColorStyle.GetRenderer().GetItem(i), legend.LegendBounds(), context);
			legend.AddEntries((PathElement2)item, values[i]);
		}
	}

	private RectangleF GetCircleBounds(PointF center, float radius)
	{
		return new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
	}

	private RectangleF GetHoleBounds(PointF center, float radius)
	{
		// For a hole size of 50 and a radius of 80, the hole radius is 40. Pie charts return an
		// empty rectangle, so CreateSlicePath closes the slice without an inner arc.
		if (IsDoughnut)
		{
			DoughnutChartModel doughnut = (DoughnutChartModel)_doughnut;
			float holeRadius = radius * doughnut.HoleSize() / 100f;

			return new RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2, holeRadius * 2);
		}
		return RectangleF.Empty;
	}

	private float GetRadius(ChartAreaLayout area)
	{
		float radius = area.HalfSmallerSpan();
		// The radius is divided by 1 plus the offset in percent, so a shifted slice still fits.
		// For example, a half span of 100 with an offset of 25 gives a radius of 80.
		if (ColorStyle.GetOptions().Offset() >= 0)
		{
			radius = radius / (1 + ColorStyle.GetOptions().Offset() / 100f);
		}
		return radius;
	}

	private static TransformMatrix GetExplosionOffset(float angle, float sweep, float radius, int explosion, ChartAreaLayout area)
	{
		if (explosion > 0)
		{
			float start = angle + 90;
			double middle = MathUtil.ToRadians(start + sweep / 2);
			float distance = radius * (explosion / 100f);
			float dx = distance * (float)Math.Sin(middle);
			float dy = -distance * (float)Math.Cos(middle);
			SizeF extent = GetSliceExtent(start, sweep, radius);
			RectangleF bounds = area.Bounds();

			// When the shift would push the slice past half the area width, dx is clamped and dy
			// is worked out again from tan(middle). This keeps the shift pointing the same way.
			// The height check then does the same for dy.
			if (extent.Width + Math.Abs(dx) > bounds.Width / 2)
			{
				dx = (bounds.Width / 2 - extent.Width) * (dx < 0 ? -1 : 1);
				dy = -dx / (float)Math.Tan(middle);
			}
			if (extent.Height + Math.Abs(dy) > bounds.Height / 2)
			{
				dy = (bounds.Height / 2 - extent.Height) * (dy < 0 ? -1 : 1);
				dx = -dy * (float)Math.Tan(middle);
			}
			TransformMatrix matrix = new TransformMatrix();
			matrix.Translate(dx, dy);
			return matrix;
		}
		return new TransformMatrix();
	}

	/// <summary>
	/// The middle angle is reduced into 0 to 360 by whole turns. Start and end are clamped to the
	/// quadrant that holds the middle. The extent is the largest |sin| and |cos| times the radius.
	/// For start 80 and sweep 40, the middle is 100, start is clamped to 90 and end stays 120. That
	/// gives a width of r and a height of 0.5r.
	/// </summary>
	private static SizeF GetSliceExtent(float start, float sweep, float radius)
	{
		float end = start + sweep;
		float middle = start + sweep / 2;
		float turns = (float)Math.Floor(middle / 360f) * 360f;
		start -= turns;
		end -= turns;
		middle -= turns;

		if (middle >= 0 && middle <= 90)
		{
			if (start < 0)
			{
				start = 0;
			}
			if (end > 90)
			{
				end = 90;
			}
		}
		else if (middle > 90 && middle <= 180)
		{
			if (start < 90)
			{
				start = 90;
			}
			if (end > 180)
			{
				end = 180;
			}
		}
		else if (middle > 180 && middle <= 270)
		{
			if (start < 180)
			{
				start = 180;
			}
			if (end > 270)
			{
				end = 270;
			}
		}
		else if (middle > 270 && middle <= 360)
		{
			if (start < 270)
			{
				start = 270;
			}
			if (end > 360)
			{
				end = 360;
			}
		}
		double startRadians = MathUtil.ToRadians(start);
		double endRadians = MathUtil.ToRadians(end);
		float width = MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
		float height = MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));

		return new SizeF(width, height);
	}

	private static float MaxAbs(float first, float second)
	{
		return Math.Max(Math.Abs(first), Math.Abs(second));
	}

	private static PathGeometry2 CreateSlicePath(RectangleF outer, RectangleF inner, float startAngle, float sweep)
	{
		PathGeometry2 geometry = new PathGeometry2();
		PathBuilder4 path = new PathBuilder4();
		ArcBezierBuilder outerArc = new ArcBezierBuilder(outer, (double)startAngle, (double)sweep);

		path.AddElements(outerArc);
		// The inner arc runs backwards from the end angle. Two lines join it to the outer arc,
		// which makes one closed ring segment.
		if (!inner.IsEmpty)
		{
			ArcBezierBuilder innerArc = new ArcBezierBuilder(inner, (double)(startAngle + sweep), (double)(-sweep));

			path.AddLine(outerArc.PointAtEndAngle(), innerArc.PointAtStartAngle());
			path.AddElements(innerArc);
			path.AddLine(innerArc.PointAtEndAngle(), outerArc.PointAtStartAngle());
		}
		else
		{
			// With no hole, the outline goes from the arc's end through FarCorner() and back to
			// its start.
			path.AddPolyline(new PointF[] { outerArc.PointAtEndAngle(), outerArc.FarCorner(), outerArc.PointAtStartAngle() });
		}
		path.IsClosed(true);
		geometry.Add((PathElement2)path);

		return geometry;
	}

	private static float[] GetValues(DataPoint series)
	{
		float[] values;

		values = new float[series.GetValueCount()];
		for (int i = 0; i < series.GetValueCount(); i++)
		{
			values[i] = (float)((FormattedNumericValue)series.GetBubbleSizes().GetItem(i)).GetNumericValue();
		}

		return values;
	}

	private static float GetAngleScale(float[] values)
	{
		float total = 0f;
		for (int i = 0; i < values.Length; i++)
		{
			total += values[i];
		}

		// A total of zero gives a scale of zero, so every sweep is 0. This avoids dividing by
		// zero.
		return (total == 0f) ? 0f : 360f / total;
	}
}
