/*
 * Draws pie or doughnut slices for the first series of the chart model and adds each shape to the
 * chart context. Values set each slice's sweep in proportion to their total. The inner rectangle
 * is empty for a pie, which gives wedges, and sized by the hole percentage for a doughnut, which
 * gives ring segments. Each slice can be pushed out along its mid-angle by its style's percentage.
 * That push is clamped so the slice stays inside half the plot area.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class DoughnutSeriesRenderer : ChartRendererBase
{
	public DoughnutSeriesRenderer(ChartModel model)
		: base(model)
	{
		qus = (ChartData)(object)model;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private SeriesData GetSeries()
	{
		// Only the first entry of fvz() is rendered, and the other series are ignored.
		return (SeriesData)qus.fvz()[0];
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool IsDoughnut()
	{
		return qus.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
	}

	internal override void RenderChart(RenderContext context, ChartContext chart)
	{
		ChartPoint point = (ChartPoint)(object)context;
		PointF center = point.__n535fa30d7e25dd8a49f15367();
		float radius = GetRadius(point);
		RectangleF outLine = GetOuterBounds(center, radius);
		RectangleF rect = GetInnerBounds(center, radius);
		float[] values = GetValues(GetSeries());
		float scale = GetAngleScale(values);
		// GDI+ arc angles run clockwise from the positive x-axis, so subtracting 90 starts the
		// first slice at the top.
		float startAngle = qus.__n6b86b273ff34fce19d6b804e() - 90;
		for (int i = 0; i < values.Length; i++)
		{
			// Each slice starts where the one before it ended, so the sweeps add up to a full
			// circle when the total is not zero.
			float sweep = values[i] * scale;
			SeriesStyle style = GetSeries().aeah().mel(i);
			// The same offset is applied to the outer and inner rectangles so that a ring segment
			// moves as one piece.
			LabelOffset offset = GetExplosionOffset(startAngle, sweep, radius, style.qvh(), point);
			RectangleF outer = offset.aafo(outLine);
			RectangleF inner = offset.aafo(rect);
			ElementKey shape = CreateSliceShape(outer, inner, startAngle, sweep);
			ChartHelper.ymv(shape, style.qvm(), (Palette)chart.xdx().kfn(), i);
			chart.xdw().fql(shape);
			SliceSegment segment = SliceSegment.adyx(i, GetSeries(), (ChartModel)qus, chart, outer, inner, startAngle, sweep);
			__n5feceb66ffc86f38d952786c(segment);
			startAngle += sweep;
		}
	}

	protected override void RenderLabels(LabelContext context, ChartContext chart)
	{
		// One label is placed for each string returned, and each label takes the slice style at
		// its index.
		string[] labels = ChartRendererBase.__n5feceb66ffc86f38d952786c((ChartModel)qus, GetSeries());
		for (int i = 0; i < labels.Length; i++)
		{
			ItemCollection label = LabelFactory.pan(i, GetSeries().aeah().mel(i), context.adxy(), chart);
			context.adyl((ChartShape)label, labels[i]);
		}
	}

	private RectangleF GetOuterBounds(PointF center, float radius)
	{
		return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
	}

	private RectangleF GetInnerBounds(PointF center, float radius)
	{
		RectangleF bounds = RectangleF.Empty;
		// When the chart is not a doughnut, the bounds stay RectangleF.Empty, which makes
		// CreateSliceShape build a wedge.
		if (IsDoughnut())
		{
			DoughnutProps props = (DoughnutProps)(object)qus;
			// The hole size is a percentage of the outer radius: radius 80 with vjt() = 50 gives a
			// hole radius of 40 and an 80×80 rectangle.
			float holeRadius = radius * props.vjt() / 100f;
			bounds = new RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2f, holeRadius * 2f);
		}
		return bounds;
	}

	private float GetRadius(ChartPoint point)
	{
		float radius = point.aabe();
		// The radius shrinks so that exploded slices still fit. A value of 25 gives radius / 1.25,
		// so 100 becomes 80.
		if (GetSeries().aeag().qvh() >= 0)
		{
			radius /= 1f + (float)GetSeries().aeag().qvh() / 100f;
		}
		return radius;
	}

	private static LabelOffset GetExplosionOffset(float startAngle, float sweep, float radius, int explosion, ChartPoint point)
	{
		// Zero or negative explosion gives an empty offset, so the slice stays in place.
		if (explosion <= 0)
		{
			return new LabelOffset();
		}
		// Adding 90 turns the angle back into one measured clockwise from the top. That makes dx =
		// d·sin and dy = −d·cos move the slice outward, and an angle of 0 moves it straight up.
		float angle = startAngle + 90f;
		double midAngle = AngleMath.yzw(angle + sweep / 2f);
		// The distance is a percentage of the radius: radius 100 with explosion 10 gives 10.
		float distance = radius * ((float)explosion / 100f);
		float dx = distance * (float)Math.Sin(midAngle);
		float dy = (0f - distance) * (float)Math.Cos(midAngle);
		SizeF extent = GetSliceExtent(angle, sweep, radius);
		RectangleF plotArea = point.__ne7f6c011776e8db7cd330b54();
		if (extent.Width + Math.Abs(dx) > plotArea.Width / 2f)
		{
			// dx is clamped to the room that remains in half the plot width, and dy is recomputed
			// as −dx/tan to keep the same direction. The height check below can then clamp again
			// in the same way.
			dx = (plotArea.Width / 2f - extent.Width) * ((dx < 0f) ? (-1) : 1);
			dy = (0f - dx) / (float)Math.Tan(midAngle);
		}
		if (extent.Height + Math.Abs(dy) > plotArea.Height / 2f)
		{
			dy = (plotArea.Height / 2f - extent.Height) * ((dy < 0f) ? (-1) : 1);
			dx = (0f - dy) * (float)Math.Tan(midAngle);
		}
		LabelOffset offset = new LabelOffset();
		offset.aafo(dx, dy);
		return offset;
	}

	/// <summary>
	/// Finds the horizontal and vertical reach of a slice within the quadrant that holds its
	/// mid-angle, which is used to limit how far the slice is pushed out.
	/// </summary>
	private static SizeF GetSliceExtent(float startAngle, float sweep, float radius)
	{
		float endAngle = startAngle + sweep;
		float midAngle = startAngle + sweep / 2f;
		// Whole turns are taken off so that the mid-angle falls in [0, 360). For example, start
		// 350 and sweep 40 give mid 370, so 360 is removed, giving start −10, end 30 and mid 10.
		float turns = (float)Math.Floor(midAngle / 360f) * 360f;
		startAngle -= turns;
		endAngle -= turns;
		midAngle -= turns;
		if (midAngle >= 0f && midAngle <= 90f)
		{
			// The start and end are clipped to the quadrant's edges: in the example above, start
			// −10 becomes 0 and end 30 stays.
			if (startAngle < 0f)
			{
				startAngle = 0f;
			}
			if (endAngle > 90f)
			{
				endAngle = 90f;
			}
		}
		else if (midAngle > 90f && midAngle <= 180f)
		{
			if (startAngle < 90f)
			{
				startAngle = 90f;
			}
			if (endAngle > 180f)
			{
				endAngle = 180f;
			}
		}
		else if (midAngle > 180f && midAngle <= 270f)
		{
			if (startAngle < 180f)
			{
				startAngle = 180f;
			}
			if (endAngle > 270f)
			{
				endAngle = 270f;
			}
		}
		else if (midAngle > 270f && midAngle <= 360f)
		{
			if (startAngle < 270f)
			{
				startAngle = 270f;
			}
			if (endAngle > 360f)
			{
				endAngle = 360f;
			}
		}
		double startRadians = AngleMath.yzw(startAngle);
		double endRadians = AngleMath.yzw(endAngle);
		// The reach is the larger absolute sine or cosine of the two clipped edge angles, times
		// the radius.
		float width = MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
		float height = MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));
		return new SizeF(width, height);
	}

	private static float MaxAbs(float first, float second)
	{
		return Math.Max(Math.Abs(first), Math.Abs(second));
	}

	private static ElementKey CreateSliceShape(RectangleF outer, RectangleF inner, float startAngle, float sweep)
	{
		ElementKey shape = new ElementKey();
		GraphicsPath2 path = new GraphicsPath2();
		ArcGeometry outerArc = new ArcGeometry(outer, (double)startAngle, (double)sweep);
		path.jvh(outerArc);
		// For a ring, the path joins the outer arc's end to the inner arc, then traces the inner
		// arc backwards with a negative sweep and joins back to the outer arc. This gives a closed
		// band.
		if (!inner.IsEmpty)
		{
			ArcGeometry innerArc = new ArcGeometry(inner, (double)(startAngle + sweep), (double)(0f - sweep));
			path.jvg(outerArc.abpp(), innerArc.abpw());
			path.jvh(innerArc);
			path.jvg(innerArc.abpp(), outerArc.abpw());
		}
		else
		{
			// With no hole, three points taken from the outer arc close the wedge.
			path.jvj(new PointF[3]
			{
				outerArc.abpp(),
				outerArc.abpv(),
				outerArc.abpw()
			});
		}
		path.jvh(true);
		shape.fql((ChartShape)path);
		return shape;
	}

	private static float[] GetValues(SeriesData series)
	{
		float[] values = new float[series.aeaa()];
		for (int i = 0; i < series.aeaa(); i++)
		{
			// Each value is read as a NumericValue, and this cast throws if a point holds any
			// other kind of value.
			values[i] = (float)((NumericValue)(object)series.adzy().agfp(i)).yne();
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
		// A zero total gives scale 0, so every sweep is 0 and no division by zero occurs. For
		// example, values 1, 1 and 2 give a total of 4, scale 90 and sweeps of 90, 90 and 180.
		return (total == 0f) ? 0f : 360f / total;
	}
}
