/*
 * Renders a polar chart plane by turning each pair of axis values into a point on a circle centred
 * in the plot area. One value sets an angle, swept from -90 degrees, and the other sets a distance
 * from the centre. ComputeLayout grows the margins jkt, jkv, jkw and jks so that labels fit, and
 * FitToBounds then centres the circle. Center, and so every mapped point, reads jkt and jkw, so
 * layout has to run before drawing.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarPlaneRenderer : spr᪹
{
	internal PolarPlaneRenderer(AxisModel firstAxis, AxisModel secondAxis, PlotContext context, RectangleF bounds, bool flag) : base(firstAxis, secondAxis, context, bounds)
	{
		this.ᜂ(flag);
	}

	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Polar;
	}

	/// <summary>
	/// Half of the smaller of ᜢ() and ᜤ(); for example, 300 and 200 give a radius of 100.
	/// </summary>
	internal float Radius()
	{
		if (this.ᜢ() > this.ᜤ())
		{
			return this.ᜤ() / 2f;
		}
		return this.ᜢ() / 2f;
	}

	private float CategorySpacing()
	{
		// With n items on jkn there are n-1 equal gaps across the radius.
		return this.Radius() / (float)(jkn.fru().Length - 1);
	}

	private int LabelInterval()
	{
		return AxisMath.ᜀ(this.CategorySpacing(), this.jkn.frs(), this.jki);
	}

	private float RadiusScale()
	{
		return this.Radius() / this.jkn.frv();
	}

	private float AngleScale()
	{
		// A full turn covers jkg.frv() units; for example, frv() of 12 gives 30 degrees per unit.
		return 360f / this.jkg.frv();
	}

	public override PointF MapPoint(float x, float y)
	{
		// jko decides which argument is used as the angle and which as the radius.
		return this.PolarToPoint((this.jko ? x : y), (this.jko ? y : x));
	}

	private PointF PolarToPoint(float angleValue, float radiusValue)
	{
		// Shifting by each axis's ᜋ() puts that value at angle zero and at the centre.
		angleValue -= this.jkg.ᜋ();
		radiusValue -= this.jkn.ᜋ();
		if (MathHelper.ᜀ((double)radiusValue))
		{
			return this.Center();
		}
		float num = angleValue * this.AngleScale();
		float num2 = radiusValue * this.RadiusScale();
		PointF pointF = this.Center();
		// The point is the end of an arc on a square of side 2r around the centre. For example, a
		// shifted radius of 2 at a scale of 25 gives r = 50.
		RectangleF bounds = new RectangleF(pointF.X - num2, pointF.Y - num2, num2 * 2f, num2 * 2f);
		ArcPath arcPath = new ArcPath(bounds, -90.0, (double)num);
		return arcPath.ᜀ();
	}

	public override PointF Center()
	{
		return new PointF(this.jkt + this.ᜢ() / 2f, this.jkw + this.ᜤ() / 2f);
	}

	protected override void DrawSeries()
	{
		PointF pointF = this.Center();
		CategoryItem[] array = this.jkg.fru();
		for (int i = 0; i < array.Length; i++)
		{
			CategoryItem categoryItem = array[i];
			PointF pointF2 = this.PolarToPoint(categoryItem.ᜀ(), this.jkn.frw());
			this.ᜀ(pointF, pointF2, this.jkn.ᜊ());
			this.ᜁ(categoryItem, false);
		}
	}

	protected override void DrawMarkers()
	{
		CategoryItem[] array = this.jkn.fru();
		for (int i = 0; i < array.Length; i++)
		{
			// Only every LabelInterval()-th item gets a label, starting with index 0.
			if (i % this.LabelInterval() == 0)
			{
				this.ᜁ(this.jkn.fru()[i], true);
			}
		}
	}

	protected override void DrawSeriesLabel(CategoryItem item, bool isValueAxis)
	{
		AxisModel axisModel = isValueAxis ? this.jkn : this.jkg;
		float angleValue = isValueAxis ? this.jkg.frw() : item.ᜀ();
		float radiusValue = isValueAxis ? item.ᜀ() : this.jkn.frw();
		PointF anchor = this.PolarToPoint(angleValue, radiusValue);
		PointF pointF = anchor;
		sprḲ label = item.ᜀ(this.jki.ᜆ(), axisModel.frs(), axisModel.ᜊ(), this.jki);
		if (isValueAxis)
		{
			// Value labels sit left of their point by the label width plus jkk, centred
			// vertically.
			pointF = new PointF(anchor.X - (label.ᜁ().Width + this.jkk), anchor.Y - label.ᜁ().Height / 2f);
		}
		else
		{
			float angle = (item.ᜀ() - this.jkg.ᜋ()) * this.AngleScale();
			// Placement depends on the angle: at 0 the label goes above, between 0 and 180 to the
			// right, at 180 below, and between 180 and 360 to the left. Any other angle leaves the
			// label at the anchor.
			if (angle == 0f)
			{
				pointF = new PointF(anchor.X - label.ᜁ().Width / 2f, anchor.Y - (label.ᜁ().Height + this.jkj));
			}
			else if (angle > 0f && angle < 180f)
			{
				pointF = new PointF(anchor.X + this.jkj, anchor.Y - label.ᜁ().Height / 2f);
			}
			else if (angle == 180f)
			{
				pointF = new PointF(anchor.X - label.ᜁ().Width / 2f, anchor.Y + this.jkj);
			}
			else if (angle > 180f && angle < 360f)
			{
				pointF = new PointF(anchor.X - (label.ᜁ().Width + this.jkj), anchor.Y - label.ᜁ().Height / 2f);
			}
		}
		label.ᜀ().ᜀ().ᜀ(pointF.X, pointF.Y);
		this.jki.ᜄ().ᜁ(label.ᜀ());
	}

	protected override void OnPrepare()
	{
	}

	protected override void DrawLayers()
	{
		if (this.jkn.ᜩ() != null)
		{
			this.DrawGridLayer(false);
		}
		if (this.jkn.frn() != null)
		{
			this.DrawGridLayer(true);
		}
	}

	private void DrawGridLayer(bool major)
	{
		CategoryItem[] array = major ? this.jkn.fru() : this.jkn.ᜥ();
		LabelGroup labelGroup = major ? this.jkn.frn() : this.jkn.ᜩ();
		for (int j = 0; j < array.Length; j++)
		{
			CategoryItem level = array[j];
			// Each level becomes a polygon with one vertex per jkg category, taken at that level's
			// radius.
			PointF[] array2 = new PointF[this.jkg.fru().Length];
			for (int i = 0; i < this.jkg.fru().Length; i++)
			{
				CategoryItem categoryItem = this.jkg.fru()[i];
				PointF point = this.PolarToPoint(categoryItem.ᜀ(), level.ᜀ());
				array2[i] = point;
			}
			this.ᜁ(array2, labelGroup, major);
		}
	}

	protected override void ComputeLayout()
	{
		// The top margin starts at jkr plus the jkj gap.
		float num = this.jkr + this.jkj;
		this.jkw = num;
		CategoryItem[] array = this.jkg.fru();
		for (int i = 0; i < array.Length; i++)
		{
			CategoryItem categoryItem = array[i];
			float num2 = (categoryItem.ᜀ() - this.jkg.ᜋ()) * this.AngleScale();
			double d = MathHelper.ᜄ(num2);
			sprḲ label = categoryItem.ᜀ(this.jki.ᜆ(), this.jkg.frs(), this.jkg.ᜊ(), this.jki);
			float num3 = label.ᜁ().Width + this.jkj;
			// Labels at 0 or 180 are centred horizontally, so half their width can reach past the
			// circle on both sides.
			if (num2 == 0f || num2 == 180f)
			{
				this.jkt = Math.Max(this.jkt, num3 / 2f - this.Radius());
				this.jkv = Math.Max(this.jkv, num3 / 2f - this.Radius());
			}
			// The overflow is the label width plus the gap, minus the horizontal room left beside
			// the circle. For example, with r = 100 at 90 degrees there is no room, so a label 40
			// wide pushes jkv to 40.
			float overflow = num3 - (this.Radius() - (float)Math.Abs(Math.Sin(d)) * this.Radius());
			if (num2 > 0f && num2 < 180f)
			{
				this.jkv = Math.Max(this.jkv, overflow);
			}
			else if (num2 > 180f && num2 < 360f)
			{
				this.jkt = Math.Max(this.jkt, overflow);
			}
			float val = num - (this.Radius() + (float)Math.Cos(d) * this.Radius());
			this.jks = Math.Max(this.jks, val);
		}
		this.FitToBounds();
	}

	private void FitToBounds()
	{
		// Margins only grow here: when both side margins are under half the spare width, both are
		// set to it, which centres the circle. The vertical pair is handled the same way.
		float num = (this.jkq.Width - this.Radius() * 2f) / 2f;
		float num2 = (this.jkq.Height - this.Radius() * 2f) / 2f;
		if (this.jkt < num && this.jkv < num)
		{
			this.jkt = num;
			this.jkv = num;
		}
		if (this.jkw < num2 && this.jks < num2)
		{
			this.jkw = num2;
			this.jks = num2;
		}
	}
}
