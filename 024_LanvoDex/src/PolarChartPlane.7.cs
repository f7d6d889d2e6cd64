/*
 * Lays out and draws a polar chart plane: axis luc maps values to angles around a full circle, and
 * axis lud maps values to distance from the centre. GetPolarPoint is the one mapping used for
 * labels, spokes and grid rings. Every position therefore depends on the offsets lty, ltz, lua and
 * lub that ᜋ and AdjustMargins set, because the centre ᜆ() is built from lty and lua. Grid lines
 * are polygons that join one point per angle-axis item at a given radius.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : BasePlane
{
	internal PolarChartPlane(PlaneHost host, ChartContext context, RectangleF bounds, bool flag)
		: base(host.ᜀ(), host.ᜁ(), context, bounds, flag)
	{
		ᜱ();
	}

	public override PointF ᜁ(float x, float y)
	{
		// lue decides which coordinate is the angle value; when it is false, the two are swapped.
		if (lue)
		{
			return GetPolarPoint(x, y);
		}
		return GetPolarPoint(y, x);
	}

	private PointF GetPolarPoint(float angleValue, float radiusValue)
	{
		// Both values are measured from what each axis's ᜬ().ᜋ() returns, so that value maps to
		// angle 0 or to the centre.
		angleValue -= luc.ᜬ().ᜋ();
		radiusValue -= lud.ᜬ().ᜋ();
		if (MathHelper.ᜀ((double)radiusValue))
		{
			return ᜆ();
		}
		// Example: if luc.ᜬ().ᜅ() is 4, the angle scale is 90, so an angle value of 1 becomes 90
		// degrees.
		float angle = angleValue * GetAngleScale();
		float num = radiusValue * GetRadiusScale();
		PointF point = ᜆ();
		RectangleF arcRect = new RectangleF(point.X - num, point.Y - num, num * 2f, num * 2f);
		// The point comes from an arc of radius num around the centre that starts at -90 degrees
		// and sweeps angle degrees.
		return new ArcSegment(arcRect, -90.0, angle).ᜀ();
	}

	public override PointF ᜆ()
	{
		return new PointF(lty + ᜯ() / 2f, lua + luk() / 2f);
	}

	protected override AxisLabel ᜇ()
	{
		PointF pointF = ᜆ();
		AxisLabel axisLabel = new AxisLabel();
		luf.ᜀ(axisLabel);
		PlaneSeriesItem[] array = luc.ᜬ().ᜇ();
		foreach (PlaneSeriesItem item in array)
		{
			PointF a = GetPolarPoint(item.ᜀ(), lud.ᜬ().ᜈ());
			ᜀ(pointF, a, lud.ᜅ());
			ᜁ(item, false);
		}
		luf.ᜂ();
		return axisLabel;
	}

	protected override AxisLabel ᜈ()
	{
		AxisLabel axisLabel = new AxisLabel();
		luf.ᜀ(axisLabel);
		for (int i = 0; i < lud.ᜬ().ᜇ().Length; i++)
		{
			if (i % GetLabelInterval() == 0)
			{
				ᜁ(lud.ᜬ().ᜇ()[i], true);
			}
		}
		luf.ᜂ();
		return axisLabel;
	}

	protected override void ᜀ(PlaneSeriesItem item, bool isValueAxis)
	{
		AxisBase axis = ((!isValueAxis) ? luc : lud);
		float angleValue = ((!isValueAxis) ? item.ᜀ() : luc.ᜬ().ᜈ());
		float radiusValue = ((!isValueAxis) ? lud.ᜬ().ᜈ() : item.ᜀ());
		PointF pointF = GetPolarPoint(angleValue, radiusValue);
		PointF text_location = pointF;
		LabelFormat2 label = item.ᜀ(luf.ᜈ(), axis.lxt(), axis.ᜅ(), luf);
		float num2;
		if (!isValueAxis)
		{
			num2 = (item.ᜀ() - luc.ᜬ().ᜋ()) * GetAngleScale();
			if (num2 == 0f)
			{
				text_location = new PointF(pointF.X - label.ᜂ().Width / 2f, pointF.Y - (label.ᜂ().Height + luc.ᜆ()));
			}
			else if (num2 > 0f && num2 < 180f)
			{
				text_location = new PointF(pointF.X + luc.ᜆ(), pointF.Y - label.ᜂ().Height / 2f);
			}
			else if (num2 == 180f)
			{
				text_location = new PointF(pointF.X - label.ᜂ().Width / 2f, pointF.Y + luc.ᜆ());
			}
			else if (num2 > 180f && num2 < 360f)
			{
				text_location = new PointF(pointF.X - label.ᜂ().Width - luc.ᜆ(), pointF.Y - label.ᜂ().Height / 2f);
			}
		}
		else
		{
			// Value-axis labels sit to the left of their point and are centred vertically on it.
			text_location = new PointF(pointF.X - (label.ᜂ().Width + lud.ᜆ()), pointF.Y - label.ᜂ().Height / 2f);
		}
		label.ᜃ().ᜀ().ᜀ(text_location.X, text_location.Y);
		luf.ᜅ().ᜁ((sprᮣ)label.ᜃ());
	}

	protected override void ᜌ()
	{
	}

	protected override void ᜊ()
	{
		if (lud.ᜧ() != null)
		{
			DrawGridLines(false);
		}
		if (lud.lxn() != null)
		{
			DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool minor)
	{
		// Minor lines use the ᜇ() items with lxn() data; major lines use the ᜊ() items with ᜧ()
		// data.
		PlaneSeriesItem[] array = (minor ? lud.ᜬ().ᜇ() : lud.ᜬ().ᜊ());
		SeriesData val = (minor ? lud.lxn() : lud.ᜧ());
		foreach (PlaneSeriesItem item in array)
		{
			PointF[] items = new PointF[luc.ᜬ().ᜇ().Length];
			for (int j = 0; j < luc.ᜬ().ᜇ().Length; j++)
			{
				PlaneSeriesItem item2 = luc.ᜬ().ᜇ()[j];
				PointF points = GetPolarPoint(item2.ᜀ(), item.ᜀ());
				items[j] = points;
			}
			ᜁ(items, val, minor);
		}
	}

	protected override void ᜋ()
	{
		// The top offset reserves the angle axis's lxx() plus its gap ᜆ() before any per-label
		// growth.
		float num = luc.lxx() + luc.ᜆ();
		lua = num;
		PlaneSeriesItem[] array = luc.ᜬ().ᜇ();
		foreach (PlaneSeriesItem item in array)
		{
			float num2 = (item.ᜀ() - luc.ᜬ().ᜋ()) * GetAngleScale();
			double num3 = MathHelper.ᜅ(num2);
			float width = item.ᜀ(luf.ᜈ(), luc.lxt(), luc.ᜅ(), luf).ᜂ().Width;
			float num4 = width + luc.ᜆ();
			if (num2 == 0f || num2 == 180f)
			{
				lty = Math.Max(lty, num4 / 2f - ᜉ());
				ltz = Math.Max(ltz, num4 / 2f - ᜉ());
			}
			// r minus |sin|·r is the room between the point and the side of the circle's square.
			// b2 is how far label width plus gap overruns that room, and that overrun grows the
			// right or left offset.
			float b2 = num4 - (ᜉ() - (float)Math.Abs(Math.Sin(num3)) * ᜉ());
			if (num2 > 0f && num2 < 180f)
			{
				ltz = Math.Max(ltz, b2);
			}
			else if (num2 > 180f && num2 < 360f)
			{
				lty = Math.Max(lty, b2);
			}
			// The bottom offset grows by how far the label height num overruns the space below the
			// point, using the cosine in the same way.
			float b = num - (ᜉ() + (float)Math.Cos(num3) * ᜉ());
			lub = Math.Max(lub, b);
		}
		AdjustMargins();
	}

	private void AdjustMargins()
	{
		// A negative radius means there is no room to draw, so all offsets are cleared before
		// centring.
		if (ᜉ() < 0f)
		{
			lty = 0f;
			ltz = 0f;
			lua = 0f;
			lub = 0f;
		}
		RectangleF rectangleF = lug;
		// Example: lug width 300 and radius 100 leave 50 on each side. If both horizontal offsets
		// are below 50, both become 50, which centres the circle.
		float num = (rectangleF.Width - ᜉ() * 2f) / 2f;
		RectangleF rectangleF2 = lug;
		float num2 = (rectangleF2.Height - ᜉ() * 2f) / 2f;
		if (lty < num && ltz < num)
		{
			lty = num;
			ltz = num;
		}
		if (lua < num2 && lub < num2)
		{
			lua = num2;
			lub = num2;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override DmlChartPlaneType ᜟ()
	{
		return DmlChartPlaneType.Polar;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float ᜉ()
	{
		if (ᜯ() > luk())
		{
			return luk() / 2f;
		}
		return ᜯ() / 2f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetRadiusStep()
	{
		return ᜉ() / ((float)(lud.ᜬ().ᜇ().Length - 1));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int GetLabelInterval()
	{
		return GeometryHelper.ᜀ(GetRadiusStep(), lud.lxt(), luf);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetRadiusScale()
	{
		return ᜉ() / ((float)lud.ᜬ().ᜅ() - 0f);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetAngleScale()
	{
		// Example: with 12 angle units, each unit spans 30 degrees.
		return 360f / ((float)luc.ᜬ().ᜅ() - 0f);
	}
}
