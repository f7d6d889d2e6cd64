/*
 * Draws a pie or doughnut chart from the first series of the chart group, one filled slice per
 * value. Render turns the values into sweep angles, steps a running start angle around the circle
 * and gives each slice its own explosion offset. It builds a closed outline for each slice, fills
 * it, and registers a SliceShape for it. GetRadius shrinks the circle ahead of time so that
 * exploded slices still fit, and GetHoleBounds decides whether slices get an inner arc (doughnut)
 * or meet at the centre (pie).
 */
using System;

internal class DoughnutSeriesRenderer : SeriesRendererBase
{
	public DoughnutSeriesRenderer(ChartContext context)
		: base(context)
	{
		wbg = (ChartGroup)context;
	}

	private static float[] GetValues(ChartSeries series)
	{
		float[] array = new float[series.almd()];
		for (int i = 0; i < series.almd(); i++)
		{
			array[i] = (float)((ValueItem)series.almb().anyn(i)).afbo();
		}
		return array;
	}

	private static float GetDegreesPerUnit(float[] values)
	{
		float num = 0f;
		for (int i = 0; i < values.Length; i++)
		{
			num += values[i];
		}
		// Each slice's sweep is its value times this factor, so values 1, 1 and 2 give 90 degrees
		// per unit and sweeps of 90, 90 and 180. A zero total gives a factor of zero, so every sweep
		// is empty.
		return (num == 0f) ? 0f : 360f / num;
	}

	private ChartSeries Series
	{
		get
		{
			return (ChartSeries)wbg.icd()[0];
		}
	}

	private bool IsDoughnut
	{
		get
		{
			return wbg.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
		}
	}

	internal override void Render(RenderContext3 context, ShapeContext shapeContext)
	{
		DataPoint plot = (DataPoint)(object)context;
		System.Drawing.PointF point = plot.__n9f14025af0065b30e47e23eb();
		// The radius is shrunk first so that the outer bounds and hole bounds below are already
		// sized to leave room for explosion.
		float radius = GetRadius(plot);
		System.Drawing.RectangleF arg = GetOuterBounds(point, radius);
		System.Drawing.RectangleF arg2 = GetHoleBounds(point, radius);
		float[] array = GetValues(Series);
		float num = GetDegreesPerUnit(array);
		// The configured first-slice angle is shifted back by 90 degrees here, and
		// GetExplosionOffset adds the 90 back before it takes sin and cos.
		float num2 = wbg.__n6b86b273ff34fce19d6b804e() - 90;
		// num2 is advanced only after the slice is drawn and registered, so each slice starts
		// where the previous one ended and every step in the body sees the same start angle.
		for (int i = 0; i < array.Length; i++)
		{
			float num3 = array[i] * num;
			SeriesPoint seriesPoint = Series.almk().psk(i);
			SiblingLink offset = GetExplosionOffset(num2, num3, radius, seriesPoint.wbv(), plot);
			// The same offset moves both rectangles, so the hole stays concentric with its slice
			// when the slice is exploded.
			System.Drawing.RectangleF rectangleF = offset.ahaq(arg);
			System.Drawing.RectangleF rectangleF2 = offset.ahaq(arg2);
			ChildLink slicePath = CreateSlicePath(rectangleF, rectangleF2, num2, num3);
			FormatUtil.afbf(slicePath, seriesPoint.wca(), (FillFormat)shapeContext.adnu().nkl(), i);
			shapeContext.adnt().hwo((Snapshot)slicePath);
			SliceShape sliceShape = SliceShape.alla(i, Series, (ChartContext)wbg, shapeContext, rectangleF, rectangleF2, num2, num3);
			this.__n5feceb66ffc86f38d952786c(sliceShape);
			num2 += num3;
		}
	}

	protected override void RenderLabels(LabelRenderArgs args, ShapeContext shapeContext)
	{
		string[] array = SeriesRendererBase.__n5feceb66ffc86f38d952786c((ChartContext)wbg, Series);
		// One label is made for each entry of the label text array, and index i pairs that text
		// with series point i.
		for (int i = 0; i < array.Length; i++)
		{
			ChildNode label = LabelFactory.ubu(i, Series.almk().psk(i), args.alkb(), shapeContext);
			args.alko((Snapshot)label, array[i]);
		}
	}

	private System.Drawing.RectangleF GetOuterBounds(System.Drawing.PointF center, float radius)
	{
		System.Drawing.RectangleF result = default(System.Drawing.RectangleF);
		result = new System.Drawing.RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
		return result;
	}

	private System.Drawing.RectangleF GetHoleBounds(System.Drawing.PointF center, float radius)
	{
		System.Drawing.RectangleF result = default(System.Drawing.RectangleF);
		if (IsDoughnut)
		{
			HoleSettings holeSettings = (HoleSettings)wbg;
			// The hole size is a percentage of the outer radius, so a radius of 80 with a value of
			// 50 gives a hole radius of 40 and an 80 by 80 rectangle.
			float num = radius * (float)holeSettings.abmz() / 100f;
			result = new System.Drawing.RectangleF(center.X - num, center.Y - num, num * 2f, num * 2f);
		}
		else
		{
			// An empty rectangle makes CreateSlicePath draw a wedge that meets at the centre
			// instead of an inner arc.
			result = System.Drawing.RectangleF.Empty;
		}
		return result;
	}

	private float GetRadius(DataPoint plot)
	{
		float p = plot.agwg();
		// A point value of 100 with wbv() equal to 25 gives 100 / 1.25 = 80, which leaves 20 units
		// for the exploded slice to move outward. A value of 0 divides by 1 and leaves the radius
		// unchanged.
		if (Series.almj().wbv() >= 0)
		{
			p /= 1f + (float)Series.almj().wbv() / 100f;
		}
		return p;
	}

	private static SiblingLink GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, DataPoint plot)
	{
		if (explosion <= 0)
		{
			return new SiblingLink();
		}
		float fa = startAngle + 90f;
		double fb = ColorMath.aftc(fa + sweepAngle / 2f);
		// The push distance is a percentage of the radius. Its x part is the sine and its y part
		// is the negated cosine, so a middle angle of 0 pushes up and a middle angle of 90 pushes
		// right.
		float num = radius * ((float)explosion / 100f);
		float num2 = num * (float)System.Math.Sin(fb);
		float num3 = -num * (float)System.Math.Cos(fb);
		System.Drawing.SizeF sizeF = GetSliceExtent(fa, sweepAngle, radius);
		System.Drawing.RectangleF rectangleF = plot.__n4fc82b26aecb47d2868c4efb();
		// If the slice's extent plus the push would pass half the plot area on an axis, that
		// component is cut to the room left. The other component is then recomputed through the
		// tangent so the push keeps its direction.
		if (sizeF.Width + Math.Abs(num2) > rectangleF.Width / 2f)
		{
			num2 = (rectangleF.Width / 2f - sizeF.Width) * (float)((num2 < 0f) ? (-1) : 1);
			num3 = (0f - num2) / (float)Math.Tan(fb);
		}
		if (sizeF.Height + Math.Abs(num3) > rectangleF.Height / 2f)
		{
			num3 = (rectangleF.Height / 2f - sizeF.Height) * (float)((num3 < 0f) ? (-1) : 1);
			num2 = (0f - num3) * (float)Math.Tan(fb);
		}
		SiblingLink offset = new SiblingLink();
		offset.ahaq(num2, num3);
		return offset;
	}

	private static System.Drawing.SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius)
	{
		float endAngle = startAngle + sweepAngle;
		float middleAngle = startAngle + sweepAngle / 2f;
		float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
		startAngle -= turns;
		endAngle -= turns;
		middleAngle -= turns;
		// The slice is clipped to the quadrant of its middle angle. The angles are first shifted
		// by whole turns so the middle angle lies in 0 to 360.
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
		double startRadians = ColorMath.aftc(startAngle);
		double endRadians = ColorMath.aftc(endAngle);
		float a = MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
		float b = MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));
		// The width is the larger absolute sine and the height is the larger absolute cosine of
		// the clipped ends. For a slice from 0 to 90 with radius 80, both come out as 80.
		return new System.Drawing.SizeF(a, b);
	}

	private static float MaxAbs(float first, float second)
	{
		return Math.Max(Math.Abs(first), Math.Abs(second));
	}

	private static ChildLink CreateSlicePath(System.Drawing.RectangleF outerBounds, System.Drawing.RectangleF holeBounds, float startAngle, float sweepAngle)
	{
		ChildLink slicePath = new ChildLink();
		PathBuilder spr = new PathBuilder();
		ArcSegment outerArc = new ArcSegment(outerBounds, startAngle, sweepAngle);
		spr.naf(outerArc);
		if (!holeBounds.IsEmpty)
		{
			// The inner arc runs the same angles in reverse, so the outline follows the outer edge
			// out and the inner edge back. The two line segments join the ends of the two arcs.
			ArcSegment innerArc = new ArcSegment(holeBounds, startAngle + sweepAngle, 0f - sweepAngle);
			spr.nae(outerArc.aioq(), innerArc.aiox());
			spr.naf(innerArc);
			spr.nae(innerArc.aioq(), outerArc.aiox());
		}
		else
		{
			spr.nah(new System.Drawing.PointF[3]
			{
				outerArc.aioq(),
				outerArc.aiow(),
				outerArc.aiox()
			});
		}
		spr.naf(true);
		slicePath.hwo((Snapshot)spr);
		return slicePath;
	}
}
