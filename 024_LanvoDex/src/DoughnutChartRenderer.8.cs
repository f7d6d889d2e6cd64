/*
 * Draws a pie or doughnut chart from the chart's first series. Each value gets a sweep
 * proportional to its share of the total, and slices are laid out one after another from the
 * chart's start angle. Each slice is a closed path, pushed outward by its point's explosion
 * percentage, then formatted and drawn into the context. Inner bounds are empty for any chart that
 * is not a doughnut, which turns each path into a wedge instead of a ring segment. Legend labels
 * are laid out once per data point.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class DoughnutChartRenderer : spr5025
{
	public DoughnutChartRenderer(spr1144 chart) : base(chart)
	{
		this.xhp = (spr5623)chart;
	}

	/// <summary>
	/// Only element 0 of ilb() is ever drawn, and it is read again on each call instead of being
	/// stored.
	/// </summary>
	private spr3688 GetSeries() => (spr3688)this.xhp.ilb()[0];

	private bool IsDoughnut() => this.xhp.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;

	internal override void Render(spr1044 plotArea, spr221 context)
	{
		spr2273 area = (spr2273)plotArea;
		PointF center = area.__n9f14025af0065b30e47e23eb();
		float radius = this.GetRadius(area);
		RectangleF outerBounds = this.GetOuterBounds(center, radius);
		RectangleF innerBounds = this.GetInnerBounds(center, radius);
		float[] values = DoughnutChartRenderer.GetValues(this.GetSeries());
		float degreesPerUnit = DoughnutChartRenderer.GetDegreesPerUnit(values);
		// The 90 subtracted here is added back in GetExplosionOffset, whose sine and cosine math
		// measures angles from the top with y growing downward.
		float startAngle = this.xhp.__n6b86b273ff34fce19d6b804e() - 90f;
		for (int index = 0; index < values.Length; ++index)
		{
			// Example: values {1, 1, 2} give 90 degrees per unit, so the sweeps are 90, 90 and
			// 180, which together make the full circle.
			float sweepAngle = values[index] * degreesPerUnit;
			belsarel41 point = this.GetSeries().aocq().qnq(index);
			spr4149 offset = DoughnutChartRenderer.GetExplosionOffset(startAngle, sweepAngle, radius, point.xie(), area);
			RectangleF sliceOuter = offset.ajdh(outerBounds);
			RectangleF sliceInner = offset.ajdh(innerBounds);
			SurfaceSource slice = DoughnutChartRenderer.CreateSlice(sliceOuter, sliceInner, startAngle, sweepAngle);
			spr506.agyw(slice, point.xij(), (spr4182)context.afoc().nvn(), index);
			context.afob().ifi(slice);
			// startAngle moves on only after this call, so the call gets this slice's own start
			// angle and sweep.
			this.__n5feceb66ffc86f38d952786c(spr5721.aobg(index, this.GetSeries(), this.xhp, context, sliceOuter, sliceInner, startAngle, sweepAngle));
			startAngle += sweepAngle;
		}
	}

	protected override void RenderLabels(spr2783 legend, spr221 context)
	{
		string[] strArray = spr5025.__n5feceb66ffc86f38d952786c(this.xhp, this.GetSeries());
		for (int index = 0; index < strArray.Length; ++index)
		{
			DrawingRegion region = spr6076.vdh(index, this.GetSeries().aocq().qnq(index), legend.aoah(), context);
			legend.aoau(region, strArray[index]);
		}
	}

	private RectangleF GetOuterBounds(PointF center, float radius) => new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);

	/// <summary>
	/// For a doughnut, the inner square is scaled by adgo() as a percentage of the radius. For
	/// example, radius 100 and adgo() 50 give a 100-by-100 square on the same center.
	/// RectangleF.Empty makes CreateSlice draw a wedge.
	/// </summary>
	private RectangleF GetInnerBounds(PointF center, float radius) => !this.IsDoughnut() ? RectangleF.Empty : new RectangleF(center.X - radius * ((spr1824)this.xhp).adgo() / 100f, center.Y - radius * ((spr1824)this.xhp).adgo() / 100f, (radius * ((spr1824)this.xhp).adgo() / 100f) * 2f, (radius * ((spr1824)this.xhp).adgo() / 100f) * 2f);

	/// <summary>
	/// Shrinks the radius by the series-level percentage to leave room for the outward push. For
	/// example, 100 with 25 becomes 100 / 1.25 = 80. A negative percentage leaves the radius
	/// unchanged.
	/// </summary>
	private float GetRadius(spr2273 area)
	{
		float radius = area.aiyx();
		if (this.GetSeries().aocp().xie() >= 0)
			radius /= 1f + (((float)this.GetSeries().aocp().xie()) / 100f);
		return radius;
	}

	/// <summary>
	/// Moves a slice along its bisector by explosion percent of the radius. If the slice's extent
	/// plus that shift would pass half of the plot bounds on an axis, that axis is clamped and the
	/// other is recomputed from the bisector's tangent, so the shift keeps its direction.
	/// </summary>
	private static spr4149 GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, spr2273 area)
	{
		// A zero or negative explosion gives a default offset.
		if (explosion <= 0)
			return new spr4149();
		float angle = startAngle + 90f;
		double middleAngle = Arithmetic.ahqx(angle + sweepAngle / 2f);
		float distance = radius * (explosion / 100f);
		float offsetX = distance * ((float)Math.Sin(middleAngle));
		float offsetY = -distance * ((float)Math.Cos(middleAngle));
		SizeF extent = DoughnutChartRenderer.GetSliceExtent(angle, sweepAngle, radius);
		RectangleF bounds = area.__n4fc82b26aecb47d2868c4efb();
		if (extent.Width + Math.Abs(offsetX) > bounds.Width / 2f)
		{
			offsetX = (bounds.Width / 2f - extent.Width) * (offsetX < 0f ? -1 : 1);
			offsetY = -offsetX / (float)Math.Tan(middleAngle);
		}

		if (extent.Height + Math.Abs(offsetY) > bounds.Height / 2f)
		{
			offsetY = (bounds.Height / 2f - extent.Height) * (offsetY < 0f ? -1 : 1);
			offsetX = -offsetY * (float)Math.Tan(middleAngle);
		}

		spr4149 offset = new spr4149();
		offset.ajdh(offsetX, offsetY);
		return offset;
	}

	/// <summary>
	/// Measures how far the slice reaches from the center, across and down, within the quadrant
	/// that holds its bisector. Angles are first reduced to [0, 360), start and end are clipped to
	/// that quadrant, and the larger absolute sine and cosine are taken. Example: start 30 and
	/// sweep 40 give bisector 50, so width = r·sin 70 ≈ 0.94r and height = r·cos 30 ≈ 0.87r.
	/// </summary>
	private static SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius)
	{
		float endAngle = startAngle + sweepAngle;
		float middleAngle = startAngle + sweepAngle / 2f;
		float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
		startAngle -= turns;
		endAngle -= turns;
		middleAngle -= turns;
		if (middleAngle >= 0f && middleAngle <= 90f)
		{
			startAngle = startAngle < 0f ? 0f : startAngle;
			endAngle = endAngle > 90f ? 90f : endAngle;
		}
		else if (middleAngle > 90f && middleAngle <= 180f)
		{
			startAngle = startAngle < 90f ? 90f : startAngle;
			endAngle = endAngle > 180f ? 180f : endAngle;
		}
		else if (middleAngle > 180f && middleAngle <= 270f)
		{
			startAngle = startAngle < 180f ? 180f : startAngle;
			endAngle = endAngle > 270f ? 270f : endAngle;
		}
		else if (middleAngle > 270f && middleAngle <= 360f)
		{
			startAngle = startAngle < 270f ? 270f : startAngle;
			endAngle = endAngle > 360f ? 360f : endAngle;
		}

		double start = Arithmetic.ahqx(startAngle);
		double end = Arithmetic.ahqx(endAngle);
		float width = DoughnutChartRenderer.MaxAbs(radius * (float)Math.Sin(start), radius * (float)Math.Sin(end));
		float height = DoughnutChartRenderer.MaxAbs(radius * (float)Math.Cos(start), radius * (float)Math.Cos(end));
		return new SizeF(width, height);
	}

	private static float MaxAbs(float first, float second) => Math.Max(Math.Abs(first), Math.Abs(second));

	/// <summary>
	/// Builds the outline from the outer arc. For a doughnut it joins to an inner arc drawn
	/// backwards from start + sweep, so the outline runs one way round, and then joins back to the
	/// outer arc.
	/// </summary>
	private static SurfaceSource CreateSlice(RectangleF outerBounds, RectangleF innerBounds, float startAngle, float sweepAngle)
	{
		SurfaceSource surface = new SurfaceSource();
		spr987 path = new spr987();
		spr1769 outerArc = new spr1769(outerBounds, startAngle, sweepAngle);
		path.nle(outerArc);
		if (!innerBounds.IsEmpty)
		{
			spr1769 innerArc = new spr1769(innerBounds, startAngle + sweepAngle, -sweepAngle);
			path.nld(outerArc.akvp(), innerArc.akvw());
			path.nle(innerArc);
			path.nld(innerArc.akvp(), outerArc.akvw());
		}
		else
		{
			// With no hole, the outline is closed through three points taken from the outer arc.
			path.nlg(new PointF[3]
			{
				outerArc.akvp(),
				outerArc.akvv(),
				outerArc.akvw()
			});
		}

		path.nle(true);
		surface.ifi(path);
		return surface;
	}

	/// <summary>
	/// Holds one float per point, read as a double through spr5701 and narrowed.
	/// </summary>
	private static float[] GetValues(spr3688 series)
	{
		float[] numArray = new float[series.aocj()];
		for (int index = 0; index < series.aocj(); ++index)
			numArray[index] = (float)((spr5701)series.aoch().aqqt(index)).agzf();
		return numArray;
	}

	private static float GetDegreesPerUnit(float[] values)
	{
		float num = 0.0f;
		for (int index = 0; index < values.Length; ++index)
			num += values[index];
		// If the values add up to zero, the scale is zero and every sweep is empty.
		return (num == 0f) ? 0f : 360f / num;
	}
}
