/*
 * Draws pie or doughnut slices for the first value source of the chart host. Each value gets a
 * sweep proportional to its share of the total, and slices are laid out one after another from the
 * host's start angle. An exploded slice is pushed outward along its bisector, clamped so it stays
 * inside the plot bounds. A doughnut hole comes from a percentage of the radius. The second `ohf`
 * adds one legend entry per series name.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Security.AccessControl;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class DoughnutChartRenderer : ChartSeriesBase 
{
	public DoughnutChartRenderer(IChartOwner owner) : base(owner)
	{
		this.ohd = (IChartHost)owner;
	}

	private IValueSource FirstSource
	{
		get
		{
			// Only element 0 of `ffh()` is used, so any further sources are not drawn.
			return (IValueSource)this.ohd.ffh()[0];
		}
	}

	private bool IsDoughnut
	{
		get
		{
			return this.ohd.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
		}
	}

	internal override void ohf(spr6343 area, spr510 context)
	{
		IPathShape shape = (IPathShape)area;
		PointF center = shape.__n785f3ec7eb32f30b90cd0fcf();
		float radius = GetRadius(shape);
		RectangleF outerBounds = GetOuterBounds(center, radius);
		RectangleF innerBounds = GetInnerBounds(center, radius);
		float[] values = GetValues(this.FirstSource);
		float degreesPerUnit = GetDegreesPerUnit(values);
		// The host angle is shifted by -90 for the arcs; GetExplosionOffset adds the 90 back
		// before its sine and cosine math.
		float startAngle = this.ohd.__n6b86b273ff34fce19d6b804e() - 90f;
		for (int i = 0; i < values.Length; i++)
		{
			// Example: values {1, 3} sum to 4, giving 90 degrees per unit and sweeps of 90 and
			// 270.
			float sweepAngle = values[i] * degreesPerUnit;
			spr348 point = this.FirstSource.whc().afyr(i);
			SliceGeometry offset = GetExplosionOffset(startAngle, sweepAngle, radius, point.why(), shape);
			// The same offset moves the outer and inner rectangles, so a ring slice shifts as one
			// piece.
			RectangleF sliceOuter = offset.aaag(outerBounds);
			RectangleF sliceInner = offset.aaag(innerBounds);
			ShapeGroup sliceShape = CreateSliceShape(sliceOuter, sliceInner, startAngle, sweepAngle);
			spr1300.szo(sliceShape, point.wid(), (spr4443)context.ohn().afxt(), i);
			context.ohm().ewm((IPanelChild)sliceShape);
			spr4435 sliceInfo = spr4435.qjr(i, this.FirstSource, (IChartOwner)this.ohd, context, sliceOuter, sliceInner, startAngle, sweepAngle);
			this.__n5feceb66ffc86f38d952786c(sliceInfo);
			// Each slice starts where the previous one ended.
			startAngle += sweepAngle;
		}
	}

	protected override void ohf(spr5355 target, spr510 context)
	{
		string[] names = ChartSeriesBase.__n5feceb66ffc86f38d952786c((IChartOwner)this.ohd, this.FirstSource);
		int index = 0;
		while (index < names.Length)
		{
			// Legend entry i pairs point i with names[i], so names and points must line up by
			// index.
			PanelContainer container = spr5197.nao(index, this.FirstSource.whc().afyr(index), target.lul(), context);
			target.luz((IPanelChild)container, names[index]);
			index++;
		}
	}

	private RectangleF GetOuterBounds(PointF center, float radius)
	{
		return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
	}

	private RectangleF GetInnerBounds(PointF center, float radius)
	{
		if (this.IsDoughnut)
		{
			IRadialSeries radialSeries = (IRadialSeries)this.ohd;
			// `hji()` is a percentage of the radius: radius 100 with 50 gives an inner radius of
			// 50, a 100×100 box centred on the pie.
			float innerRadius = radius * (float)radialSeries.hji() / 100f;
			return new RectangleF(center.X - innerRadius, center.Y - innerRadius, innerRadius * 2f, innerRadius * 2f);
		}
		// Empty inner bounds make CreateSliceShape draw a solid wedge instead of a ring segment.
		return RectangleF.Empty;
	}

	private float GetRadius(IPathShape shape)
	{
		float radius = shape.feo();
		if (this.FirstSource.whb().why() >= 0)
		{
			// Shrinks the radius so an exploded slice still fits: 120 with 20 gives 120 / 1.2 =
			// 100; zero divides by 1.
			radius /= 1f + (float)this.FirstSource.whb().why() / 100f;
		}
		return radius;
	}

	private static SliceGeometry GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, IPathShape shape)
	{
		// Zero or negative explosion yields a default geometry, with no shift.
		if (explosion <= 0)
		{
			return new SliceGeometry();
		}
		float value = startAngle + 90f;
		double middleAngle = AngleConverter.hyb(value + sweepAngle / 2f);
		// Radius 100 and explosion 25 give a shift of 25 along the bisector; angle 0 moves
		// straight up (negative y), and 90 moves right.
		float distance = radius * ((float)explosion / 100f);
		float offsetX = distance * (float)Math.Sin(middleAngle);
		float offsetY = -distance * (float)Math.Cos(middleAngle);
		SizeF extent = DoughnutChartRenderer.GetSliceExtent(value, sweepAngle, radius);
		RectangleF bounds = shape.__n4fc82b26aecb47d2868c4efb();
		// If the slice would cross half the bounds width, x is cut to the remaining room with its
		// sign kept; y is then recomputed as -x/tan so the shift stays on the bisector.
		if (extent.Width + Math.Abs(offsetX) > bounds.Width / 2f)
		{
			offsetX = (bounds.Width / 2f - extent.Width) * (float)((offsetX >= 0f) ? 1 : -1);
			offsetY = -offsetX / (float)Math.Tan(middleAngle);
		}
		if (extent.Height + Math.Abs(offsetY) > bounds.Height / 2f)
		{
			offsetY = (bounds.Height / 2f - extent.Height) * (float)((offsetY >= 0f) ? 1 : -1);
			// The height clamp does the same from y, and x = -y·tan restores the direction.
			offsetX = -offsetY * (float)Math.Tan(middleAngle);
		}
		SliceGeometry geometry = new SliceGeometry();
		geometry.aaag(offsetX, offsetY);
		return geometry;
	}

	private static SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius)
	{
		float endAngle = startAngle + sweepAngle;
		float middleAngle = startAngle + sweepAngle / 2f;
		// Removes whole turns of the middle angle: a middle of 400 subtracts 360, leaving 40 and
		// moving start and end equally.
		float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
		startAngle -= turns;
		endAngle -= turns;
		middleAngle -= turns;
		// Clips the span to the quadrant holding its middle, so only that quadrant's part of the
		// arc sets the extent.
		if (middleAngle >= 0f && middleAngle <= 90f)
		{
			if (startAngle < 0f)
			{
				startAngle = 0f;
			}
			if (endAngle > 90f)
			{
				endAngle = 90f;
			}
		}
		else if (middleAngle > 90f && middleAngle <= 180f)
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
		else if (middleAngle > 180f && middleAngle <= 270f)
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
		else if (middleAngle > 270f && middleAngle <= 360f)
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
		double startRadians = AngleConverter.hyb(startAngle);
		double endRadians = AngleConverter.hyb(endAngle);
		// Example: start 30, sweep 120 gives a middle of 90 and an end clipped to 90, so width =
		// r·sin90 = r and height = r·cos30 ≈ 0.87r.
		float width = DoughnutChartRenderer.MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
		float height = DoughnutChartRenderer.MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));
		return new SizeF(width, height);
	}

	private static float MaxAbs(float first, float second)
	{
		return Math.Max(Math.Abs(first), Math.Abs(second));
	}

	private static ShapeGroup CreateSliceShape(RectangleF outerBounds, RectangleF innerBounds, float startAngle, float sweepAngle)
	{
		ShapeGroup group = new ShapeGroup();
		PathBuilder path = new PathBuilder();
		ArcSegment2 outerArc = new ArcSegment2(outerBounds, (double)startAngle, (double)sweepAngle);
		path.mwv(outerArc);
		if (!innerBounds.IsEmpty)
		{
			// The inner arc runs backwards from the end angle, so the outline goes outer arc,
			// line, inner arc, line without crossing itself.
			ArcSegment2 innerArc = new ArcSegment2(innerBounds, (double)(startAngle + sweepAngle), (double)(-(double)sweepAngle));
			path.mwu(outerArc.jvq(), innerArc.jvx());
			path.mwv(innerArc);
			path.mwu(innerArc.jvq(), outerArc.jvx());
		}
		else
		{
			// Without a hole, the wedge is closed through a polyline of three points from the
			// outer arc.
			path.mwx(new PointF[]
			{
				outerArc.jvq(),
				outerArc.jvw(),
				outerArc.jvx()
			});
		}
		path.mwv(true);
		group.ewm((IPanelChild)path);
		return group;
	}

	private static float[] GetValues(IValueSource source)
	{
		float[] values = new float[source.wgv()];
		for (int i = 0; i < source.wgv(); i++)
		{
			values[i] = (float)((IValueItem)source.wgt().zxy(i)).uua();
		}
		return values;
	}

	private static float GetDegreesPerUnit(float[] values)
	{
		float sum = 0f;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
		}
		// A zero total returns 0 instead of dividing by zero, so every slice gets a sweep of 0.
		return (sum == 0f) ? 0f : 360f / sum;
	}
}
