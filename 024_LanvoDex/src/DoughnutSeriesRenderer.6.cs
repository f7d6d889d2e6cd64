/*
 * Draws the chart's first series as pie or doughnut slices around one center. Render reads the
 * center and the radius from the DataPoint context, then builds outer bounds and, only for the
 * doughnut chart type, a hole. For each value it derives a sweep in proportion to the series
 * total, shifts the slice if it is exploded, builds a closed path, styles it, adds it to the
 * output and registers a DoughnutSlice. startAngle accumulates, so each slice begins where the
 * last one ended. vzz adds one named entry per series point to a target.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class DoughnutSeriesRenderer : ChartElementRenderer
{
	public DoughnutSeriesRenderer(ChartElement element)
		: base(element)
	{
		_chart = (ChartModel)element;
	}

	private ChartSeries Series
	{
		get
		{
			// Only series index 0 is used. Further series of the chart are not read here.
			return (ChartSeries)_chart.hzu()[0];
		}
	}

	private bool IsDoughnut
	{
		get
		{
			return _chart.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
		}
	}

	internal override void Render(RenderContext context, RenderOptions options)
	{
		// The context must be a DataPoint, or the cast throws InvalidCastException.
		DataPoint dataPoint = (DataPoint)context;
		PointF center = dataPoint.__n9f14025af0065b30e47e23eb();
		float radius = GetRadius(dataPoint);
		RectangleF outerBounds = GetOuterBounds(center, radius);
		RectangleF innerBounds = GetInnerBounds(center, radius);
		float[] values = GetValues(Series);
		float degreesPerUnit = GetDegreesPerUnit(values);
		// The chart's start angle is shifted by -90 degrees. GetExplosionOffset adds the 90 back
		// before it computes a direction.
		float startAngle = _chart.__n6b86b273ff34fce19d6b804e() - 90;
		for (int i = 0; i < values.Length; i++)
		{
			// With values 1 and 3 the total is 4, so there are 90 degrees per unit and the sweeps
			// are 90 and 270.
			float sweepAngle = values[i] * degreesPerUnit;
			belsarel01 seriesPoint = Series.alli().pqo(i);
			// The point's wam() is the explosion, as a percent of the radius.
			LabelPosition offset = GetExplosionOffset(startAngle, sweepAngle, radius, seriesPoint.wam(), dataPoint);
			RectangleF sliceOuter = offset.agzl(outerBounds);
			RectangleF sliceInner = offset.agzl(innerBounds);
			GraphicsPath2 path = CreateSlicePath(sliceOuter, sliceInner, startAngle, sweepAngle);
			RenderHelper.afaa(path, seriesPoint.war(), (spr4060)options.admo().nii(), i);
			options.admn().huf((spr1560)path);
			DoughnutSlice slice = DoughnutSlice.aljy(i, Series, (ChartElement)_chart, options, sliceOuter, sliceInner, startAngle, sweepAngle);
			__n5feceb66ffc86f38d952786c(slice);
			startAngle += sweepAngle;
		}
	}

	protected override void vzz(spr2692 target, RenderOptions options)
	{
		// There is one entry per name, and point i of the series supplies entry i.
		string[] names = ChartElementRenderer.__n5feceb66ffc86f38d952786c((ChartElement)_chart, Series);
		for (int i = 0; i < names.Length; i++)
		{
			LayoutState entry = spr5918.uac(i, Series.alli().pqo(i), target.aliz(), options);
			target.aljm((spr1560)entry, names[i]);
		}
	}

	private RectangleF GetOuterBounds(PointF center, float radius)
	{
		return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
	}

	private RectangleF GetInnerBounds(PointF center, float radius)
	{
		RectangleF result;
		if (IsDoughnut)
		{
			spr1765 doughnut = (spr1765)_chart;
			// ablx() is the hole size as a percent of the radius: a radius of 100 and an ablx of
			// 50 give a 100 by 100 hole rectangle on the same center.
			float holeRadius = radius * (float)doughnut.ablx() / 100f;
			result = new RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2f, holeRadius * 2f);
		}
		else
		{
			// An empty inner rectangle makes CreateSlicePath build a three-point wedge, not a ring
			// segment.
			result = RectangleF.Empty;
		}
		return result;
	}

	private float GetRadius(DataPoint dataPoint)
	{
		float radius = dataPoint.agvb();
		if (Series.allh().wam() >= 0)
		{
			// The radius shrinks so that radius plus the series explosion still fits. A radius of
			// 100 and a wam of 25 give 80, and 80 plus 25% of 80 is 100 again.
			radius /= 1f + (float)Series.allh().wam() / 100f;
		}
		return radius;
	}

	/// <summary>
	/// The offset points along the slice's middle angle at explosion percent of the radius, with x
	/// from sin and y from -cos. If the slice's quadrant extent plus the offset is more than half
	/// the DataPoint bounds on an axis, that component is clamped to fit and the other is
	/// recomputed through the tangent to keep the direction.
	/// </summary>
	private static LabelPosition GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, DataPoint dataPoint)
	{
		if (explosion > 0)
		{
			float angle = startAngle + 90f;
			double middle = MathUtils.afrx(angle + sweepAngle / 2f);
			float distance = radius * ((float)explosion / 100f);
			float offsetX = distance * (float)Math.Sin(middle);
			float offsetY = -distance * (float)Math.Cos(middle);
			SizeF extent = GetSliceExtent(angle, sweepAngle, radius);
			RectangleF bounds = dataPoint.__n4fc82b26aecb47d2868c4efb();
			if (extent.Width + Math.Abs(offsetX) > bounds.Width / 2f)
			{
				offsetX = (bounds.Width / 2f - extent.Width) * ((offsetX < 0f) ? (-1) : 1);
				offsetY = -offsetX / (float)Math.Tan(middle);
			}
			if (extent.Height + Math.Abs(offsetY) > bounds.Height / 2f)
			{
				offsetY = (bounds.Height / 2f - extent.Height) * ((offsetY < 0f) ? (-1) : 1);
				offsetX = -offsetY * (float)Math.Tan(middle);
			}
			LabelPosition result = new LabelPosition();
			result.agzl(offsetX, offsetY);
			return result;
		}
		// An explosion of zero or less gives a LabelPosition on which agzl(x, y) is never called.
		return new LabelPosition();
	}

	/// <summary>
	/// Maps the angles so the middle lies in one turn, clips start and end to the 90-degree
	/// quadrant holding the middle, and returns the largest absolute sine and cosine extents at the
	/// clipped ends, scaled by the radius.
	/// </summary>
	private static SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius)
	{
		float endAngle = startAngle + sweepAngle;
		float middleAngle = startAngle + sweepAngle / 2f;
		// Whole turns are removed using the middle angle. A start of 400 with a sweep of 20 gives
		// a middle of 410, so 360 is removed and the angles become 40, 60 and 50. A middle of -30
		// removes -360.
		float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
		startAngle -= turns;
		endAngle -= turns;
		middleAngle -= turns;
		if (middleAngle >= 0f && middleAngle <= 90f)
		{
			startAngle = (startAngle < 0f) ? 0f : startAngle;
			endAngle = (endAngle > 90f) ? 90f : endAngle;
		}
		else if (middleAngle > 90f && middleAngle <= 180f)
		{
			startAngle = (startAngle < 90f) ? 90f : startAngle;
			endAngle = (endAngle > 180f) ? 180f : endAngle;
		}
		else if (middleAngle > 180f && middleAngle <= 270f)
		{
			startAngle = (startAngle < 180f) ? 180f : startAngle;
			endAngle = (endAngle > 270f) ? 270f : endAngle;
		}
		else if (middleAngle > 270f && middleAngle <= 360f)
		{
			startAngle = (startAngle < 270f) ? 270f : startAngle;
			endAngle = (endAngle > 360f) ? 360f : endAngle;
		}
		double start = MathUtils.afrx(startAngle);
		double end = MathUtils.afrx(endAngle);
		float width = MaxAbs(radius * (float)Math.Sin(start), radius * (float)Math.Sin(end));
		float height = MaxAbs(radius * (float)Math.Cos(start), radius * (float)Math.Cos(end));
		return new SizeF(width, height);
	}

	private static float MaxAbs(float first, float second)
	{
		return Math.Max(Math.Abs(first), Math.Abs(second));
	}

	private static GraphicsPath2 CreateSlicePath(RectangleF outer, RectangleF inner, float startAngle, float sweepAngle)
	{
		GraphicsPath2 path = new GraphicsPath2();
		PathBuilder builder = new PathBuilder();
		ArcSegment outerArc = new ArcSegment(outer, startAngle, sweepAngle);
		builder.myc((spr1560)outerArc);
		if (!inner.IsEmpty)
		{
			// The inner arc runs from the end angle with a negative sweep, so the outer arc, the
			// connecting lines and the inner arc trace one continuous outline.
			ArcSegment innerArc = new ArcSegment(inner, startAngle + sweepAngle, -sweepAngle);
			builder.myb(outerArc.ainn(), innerArc.ainu());
			builder.myc((spr1560)innerArc);
			builder.myb(innerArc.ainn(), outerArc.ainu());
		}
		else
		{
			builder.mye(new PointF[3]
			{
				outerArc.ainn(),
				outerArc.aint(),
				outerArc.ainu()
			});
		}
		// myc(true) is the last call on the builder before it is added to the path.
		builder.myc(true);
		path.huf((spr1560)builder);
		return path;
	}

	private static float[] GetValues(ChartSeries series)
	{
		// The count comes from allb(), and value i is read from alkz() at the same index.
		float[] values = new float[series.allb()];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = (float)((spr5551)series.alkz().anxl(i)).afaj();
		}
		return values;
	}

	private static float GetDegreesPerUnit(float[] values)
	{
		float total = 0f;
		for (int i = 0; i < values.Length; i++)
		{
			total += values[i];
		}
		// A zero total gives 0 degrees per unit, so every sweep becomes 0 instead of the division
		// by zero producing infinity.
		return (total == 0f) ? 0f : 360f / total;
	}
}
