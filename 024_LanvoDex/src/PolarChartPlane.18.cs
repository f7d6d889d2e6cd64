/*
 * Maps chart values to points on a circle: the category value gives an angle and the other value
 * gives a distance from the centre, both measured from each axis's ᜋ() origin. GetPolarPoint does
 * this mapping for spokes, labels and gridlines. Every point is measured from the centre returned
 * by ᜈ, and ᜈ depends on kue and kuh. So the margins that ᜂ() widens to fit category labels, and
 * that CenterPlotArea may then even out, move every point drawn later.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : pt
{
	internal PolarChartPlane(sprὌ horizontalAxis, sprὌ verticalAxis, sprᣣ renderer, RectangleF bounds, bool option)
		: base(horizontalAxis, verticalAxis, renderer, bounds)
	{
		ᜂ(option);
	}

	public override DmlChartPlaneType ᜉ()
	{
		return DmlChartPlaneType.Polar;
	}

	internal float Radius()
	{
		// The circle fits the smaller extent: extents 300 and 200 give a radius of 100.
		if (ᜢ() > ᜤ())
		{
			return ᜤ() / 2f;
		}
		return ᜢ() / 2f;
	}

	private float LabelSpacing()
	{
		// Spreads the value labels evenly along the radius; 6 labels with radius 100 are 20 apart.
		return Radius() / (float)(kty.gte().Length - 1);
	}

	private int LabelInterval()
	{
		return sprៃ.ᜀ(LabelSpacing(), kty.gtc(), ktt);
	}

	private float RadiusPerUnit()
	{
		return Radius() / kty.gtf();
	}

	private float DegreesPerUnit()
	{
		// An axis value ktr.gtf() of 12 gives 30 degrees per unit.
		return 360f / ktr.gtf();
	}

	public override PointF ᜇ(float x, float y)
	{
		// ktz decides which incoming coordinate is the angle and which is the distance.
		float category = ktz ? x : y;
		float value = ktz ? y : x;
		return GetPolarPoint(category, value);
	}

	private PointF GetPolarPoint(float category, float value)
	{
		category -= ktr.ᜋ();
		value -= kty.ᜋ();
		// When spr᳸.ᜀ accepts the offset value, the point is the centre and no arc is built.
		if (spr᳸.ᜀ(value))
		{
			return ᜈ();
		}
		float angle = category * DegreesPerUnit();
		float radius = value * RadiusPerUnit();
		PointF pointF = ᜈ();
		// Builds a square of side 2r around the centre. The arc starts at -90 degrees and sweeps
		// by the angle, so an offset of 3 units at 30 degrees per unit sweeps 90 degrees.
		RectangleF rect = new RectangleF(pointF.X - radius, pointF.Y - radius, radius * 2f, radius * 2f);
		sprᯒ arc = new sprᯒ(rect, -90.0, angle);
		return arc.ᜀ();
	}

	public override PointF ᜈ()
	{
		return new PointF(kue + ᜢ() / 2f, kuh + ᜤ() / 2f);
	}

	protected override void ᜀ()
	{
		PointF center = ᜈ();
		sprṘ[] array = ktr.gte();
		foreach (sprṘ label in array)
		{
			// Each spoke runs from the centre to the category's point at value kty.gtg().
			PointF pointF = GetPolarPoint(label.ᜀ(), kty.gtg());
			ᜀ(center, pointF, kty.ᜊ());
			ᜁ(label, false);
		}
	}

	protected override void ᜄ()
	{
		int index = 0;
		sprṘ[] array = kty.gte();
		foreach (sprṘ label in array)
		{
			// Only every LabelInterval()-th value label is drawn; an interval of 2 draws indexes
			// 0, 2, 4.
			if (index % LabelInterval() == 0)
			{
				ᜁ(kty.gte()[index], true);
			}
			index++;
		}
	}

	protected override void ᜀ(sprṘ label, bool isValueAxis)
	{
		sprὌ axis = (isValueAxis ? kty : ktr);
		float category = (isValueAxis ? ktr.gtg() : label.ᜀ());
		float value = (isValueAxis ? label.ᜀ() : kty.gtg());
		PointF point = GetPolarPoint(category, value);
		PointF location = point;
		sprᰒ text = label.ᜀ(ktt.ᜆ(), axis.gtc(), axis.ᜊ(), ktt);
		if (isValueAxis)
		{
			float x = point.X;
			RectangleF rectangleF = text.ᜁ();
			// Value labels sit left of their point, one width plus ktv away, centred vertically.
			float x2 = x - (rectangleF.Width + ktv);
			float y = point.Y;
			rectangleF = text.ᜁ();
			location = new PointF(x2, y - rectangleF.Height / 2f);
		}
		else
		{
			float angle = (label.ᜀ() - ktr.ᜋ()) * DegreesPerUnit();
			// Places the label above its point at 0, to the right below 180, below it at 180, and
			// to the left between 180 and 360. Any other angle leaves it on the point itself.
			if (angle == 0f)
			{
				float x3 = point.X;
				RectangleF rectangleF2 = text.ᜁ();
				float x4 = x3 - rectangleF2.Width / 2f;
				float y2 = point.Y;
				rectangleF2 = text.ᜁ();
				location = new PointF(x4, y2 - (rectangleF2.Height + ktu));
			}
			else if (angle > 0f && angle < 180f)
			{
				float x5 = point.X + ktu;
				float y3 = point.Y;
				RectangleF rectangleF3 = text.ᜁ();
				location = new PointF(x5, y3 - rectangleF3.Height / 2f);
			}
			else if (angle == 180f)
			{
				float x6 = point.X;
				RectangleF rectangleF4 = text.ᜁ();
				location = new PointF(x6 - rectangleF4.Width / 2f, point.Y + ktu);
			}
			else if (angle > 180f && angle < 360f)
			{
				float x7 = point.X;
				RectangleF rectangleF5 = text.ᜁ();
				float x8 = x7 - rectangleF5.Width - ktu;
				float y4 = point.Y;
				rectangleF5 = text.ᜁ();
				location = new PointF(x8, y4 - rectangleF5.Height / 2f);
			}
		}
		text.ᜀ().ᜀ().ᜀ(location.X, location.Y);
		ktt.ᜄ().ᜁ(text.ᜀ());
	}

	protected override void ᜃ()
	{
	}

	protected override void ᜁ()
	{
		if (kty.ᜩ() != null)
		{
			DrawGridCircles(false);
		}
		if (kty.gsx() != null)
		{
			DrawGridCircles(true);
		}
	}

	private void DrawGridCircles(bool major)
	{
		sprṘ[] labels;
		if (major)
		{
			labels = kty.gte();
		}
		else
		{
			labels = kty.ᜥ();
		}
		// Major circles use the gte() labels with gsx(); minor circles use ᜥ() with ᜩ().
		sprṞ line = ((!major) ? ((sprṞ)kty.ᜩ()) : ((sprṞ)kty.gsx()));
		foreach (sprṘ label in labels)
		{
			sprṘ[] categories = ktr.gte();
			PointF[] points = new PointF[categories.Length];
			int index = 0;
			sprṘ[] array = ktr.gte();
			foreach (sprṘ category in array)
			{
				PointF pointF = GetPolarPoint(category.ᜀ(), label.ᜀ());
				points[index] = pointF;
				index++;
			}
			ᜁ(points, line, major);
		}
	}

	protected override void ᜂ()
	{
		float top = kuc + ktu;
		kuh = top;
		sprṘ[] array = ktr.gte();
		foreach (sprṘ label in array)
		{
			float angle = (label.ᜀ() - ktr.ᜋ()) * DegreesPerUnit();
			double radians = spr᳸.ᜄ(angle);
			sprᰒ text = label.ᜀ(ktt.ᜆ(), ktr.gtc(), ktr.ᜊ(), ktt);
			float width = text.ᜁ().Width + ktu;
			if (angle == 0f || angle == 180f)
			{
				kue = Math.Max(kue, width / 2f - Radius());
				kug = Math.Max(kug, width / 2f - Radius());
			}
			// This is the label width minus the room beside the circle. At 90 degrees sin is 1,
			// the room is 0, and the whole width overflows.
			float overflow = width - (Radius() - (float)Math.Abs(Math.Sin(radians)) * Radius());
			if (angle > 0f && angle < 180f)
			{
				kug = Math.Max(kug, overflow);
			}
			else if (angle > 180f && angle < 360f)
			{
				kue = Math.Max(kue, overflow);
			}
			// At 180 degrees cos is -1, so this equals top. At 0 degrees it is top minus 2r.
			float bottom = top - (Radius() + (float)Math.Cos(radians) * Radius());
			kud = Math.Max(kud, bottom);
		}
		CenterPlotArea();
	}

	private void CenterPlotArea()
	{
		RectangleF rectangleF = kub;
		float horizontal = (rectangleF.Width - Radius() * 2f) / 2f;
		RectangleF rectangleF2 = kub;
		float vertical = (rectangleF2.Height - Radius() * 2f) / 2f;
		// Spare space is shared equally only when both opposite margins are below it, so labels
		// that need more room keep their own margins.
		if (kue < horizontal && kug < horizontal)
		{
			kue = horizontal;
			kug = horizontal;
		}
		if (kuh < vertical && kud < vertical)
		{
			kuh = vertical;
			kud = vertical;
		}
	}
}
