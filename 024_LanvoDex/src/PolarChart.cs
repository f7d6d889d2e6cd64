/*
 * Lays out and draws a polar chart. Values on the category axis jfg become angles around a circle,
 * and values on the value axis jfn become distances from its center. Every point goes through
 * PolarToPoint, which subtracts each axis's ᜋ() offset, scales the angle by AngleStep and the
 * radius by RadialScale, then takes a point on a circle of that radius. MeasureBounds grows the
 * margins jft, jfv, jfw and jfs from the measured category label sizes, and AdjustMargins then
 * evens them out.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChart : sprេ
{
	internal PolarChart(sprṕ chartGroup, sprṕ axes, ChartStyle converter, System.Drawing.RectangleF boundedRect, bool polarPlane) : base(chartGroup, axes, converter, boundedRect)
	{
		ᜂ(polarPlane);
	}

	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Polar;
	}

	/// <summary>
	/// Half the smaller of ᜢ() and ᜤ(), so the circle fits the shorter side; for example 300 by 200
	/// gives 100.
	/// </summary>
	internal float Radius()
	{
		if (ᜢ() <= ᜤ())
		{
			return ᜢ() / 2f;
		}
		return ᜤ() / 2f;
	}

	private float TickSpacing()
	{
		return Radius() / (float)(jfn.fua().Length - 1);
	}

	private int TickInterval()
	{
		return TickCalculator.ᜀ(TickSpacing(), jfn.fty(), jfi);
	}

	private float RadialScale()
	{
		return Radius() / jfn.fub();
	}

	private float AngleStep()
	{
		// Degrees per unit of the category axis; for example an fub() of 6 gives 60 degrees.
		return 360f / jfg.fub();
	}

	public override System.Drawing.PointF ToPolarPoint(float first, float second)
	{
		float angleValue;
		float radiusValue;
		// jfo decides which argument is the angle; when it is false the two arguments are swapped.
		if (jfo)
		{
			angleValue = first;
			radiusValue = second;
		}
		else
		{
			angleValue = second;
			radiusValue = first;
		}
		return PolarToPoint(angleValue, radiusValue);
	}

	private System.Drawing.PointF PolarToPoint(float angleValue, float radiusValue)
	{
		angleValue -= jfg.ᜋ();
		radiusValue -= jfn.ᜋ();
		// When AngleMath.ᜀ returns true for the shifted radius, the center is returned without
		// building an arc.
		if (AngleMath.ᜀ(radiusValue))
		{
			return Center();
		}
		float num = angleValue * AngleStep();
		float num2 = radiusValue * RadialScale();
		System.Drawing.PointF pointF = Center();
		// The square of side twice the scaled radius around the center bounds an arc that starts
		// at -90 degrees and sweeps the scaled angle; the point arc.ᜀ() gives is the result.
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(pointF.X - num2, pointF.Y - num2, num2 * 2f, num2 * 2f);
		ArcSegment arc = new ArcSegment(rect, -90.0, num);
		return arc.ᜀ();
	}

	public override System.Drawing.PointF Center()
	{
		return new System.Drawing.PointF(jft + ᜢ() / 2f, jfw + ᜤ() / 2f);
	}

	protected override void DrawSeries()
	{
		System.Drawing.PointF pointF = Center();
		sprᶀ[] array = jfg.fua();
		int num = 0;
		while (true)
		{
			if (num < array.Length)
			{
				sprᶀ category = array[num];
				// One spoke per category, from the center out to the radius jfn.fuc(), drawn with
				// jfn.ᜊ().
				System.Drawing.PointF p = PolarToPoint(category.ᜀ(), jfn.fuc());
				ᜀ(pointF, p, jfn.ᜊ());
				ᜁ(category, false);
				num++;
				continue;
			}
			break;
		}
	}

	protected override void DrawCategories()
	{
		int num = 0;
		while (true)
		{
			if (num < jfn.fua().Length)
			{
				// Only every TickInterval()-th value tick is labelled; an interval of 2 labels
				// indices 0, 2 and 4.
				if (num % TickInterval() == 0)
				{
					ᜁ(jfn.fua()[num], true);
				}
				num++;
				continue;
			}
			break;
		}
	}

	protected override void DrawLabel(sprᶀ tick, bool radialAxis)
	{
		sprṕ axis = (radialAxis ? jfn : jfg);
		// Value labels sit along the angle jfg.fuc() at the tick's radius, while category labels
		// sit at the tick's angle on radius jfn.fuc().
		float angleValue = (radialAxis ? jfg.fuc() : tick.ᜀ());
		float radiusValue = (radialAxis ? tick.ᜀ() : jfn.fuc());
		System.Drawing.PointF pointF = PolarToPoint(angleValue, radiusValue);
		System.Drawing.PointF location = pointF;
		TextMeasure measure = tick.ᜀ(jfi.ᜆ(), axis.fty(), axis.ᜊ(), jfi);
		if (radialAxis)
		{
			location = new System.Drawing.PointF(pointF.X - (measure.ᜁ().Width + jfk), pointF.Y - measure.ᜁ().Height / 2f);
		}
		else
		{
			float angle = (tick.ᜀ() - jfg.ᜋ()) * AngleStep();
			// A label goes above the point at 0 degrees, to its right between 0 and 180, below it
			// at 180, and to its left between 180 and 360; any other angle leaves it at the point
			// itself.
			if (angle == 0f)
			{
				location = new System.Drawing.PointF(pointF.X - measure.ᜁ().Width / 2f, pointF.Y - (measure.ᜁ().Height + jfj));
			}
			else if (angle > 0f && angle < 180f)
			{
				location = new System.Drawing.PointF(pointF.X + jfj, pointF.Y - measure.ᜁ().Height / 2f);
			}
			else if (angle == 180f)
			{
				location = new System.Drawing.PointF(pointF.X - measure.ᜁ().Width / 2f, pointF.Y + jfj);
			}
			else if (angle > 180f && angle < 360f)
			{
				location = new System.Drawing.PointF(pointF.X - measure.ᜁ().Width - jfj, pointF.Y - measure.ᜁ().Height / 2f);
			}
		}
		measure.ᜀ().ᜀ().ᜀ(location.X, location.Y);
		jfi.ᜄ().ᜁ((ChartCanvas)measure.ᜀ());
	}

	protected override void ApplyLayout()
	{
	}

	protected override void DrawAxisLines()
	{
		if (jfn.ᜩ() != null)
		{
			DrawGridLines(false);
		}
		if (jfn.ftt() != null)
		{
			DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool minor)
	{
		sprᶀ[] array = (minor ? jfn.fua() : jfn.ᜥ());
		sprᶄ lineProperties = (minor ? jfn.ftt() : jfn.ᜩ());
		for (int i = 0; i < array.Length; i++)
		{
			sprᶀ ring = array[i];
			// Each grid ring is a polygon with one vertex per category at the ring's value, not a
			// true circle.
			System.Drawing.PointF[] array2 = new System.Drawing.PointF[jfg.fua().Length];
			int num = 0;
			while (num < jfg.fua().Length)
			{
				sprᶀ category = jfg.fua()[num];
				System.Drawing.PointF p = PolarToPoint(category.ᜀ(), ring.ᜀ());
				array2[num] = p;
				num++;
			}
			ᜁ(array2, lineProperties, minor);
		}
	}

	protected override void MeasureBounds()
	{
		float f = jfr + jfj;
		jfw = f;
		sprᶀ[] array = jfg.fua();
		for (int i = 0; i < array.Length; i++)
		{
			sprᶀ category = array[i];
			float num = (category.ᜀ() - jfg.ᜋ()) * AngleStep();
			double alpha = AngleMath.ᜄ(num);
			TextMeasure obj = category.ᜀ(jfi.ᜆ(), jfg.fty(), jfg.ᜊ(), jfi);
			float h = obj.ᜁ().Width + jfj;
			// Labels at 0 or 180 degrees are centered on their point, so half their width may
			// extend past the circle on both sides.
			if (num == 0f || num == 180f)
			{
				jft = Math.Max(jft, h / 2f - Radius());
				jfv = Math.Max(jfv, h / 2f - Radius());
			}
			// The label width minus the horizontal room between its point and the circle's edge;
			// with Radius 100 at 90 degrees the sine is 1, the room is 0, and the whole width is
			// needed in jfv.
			float value = h - (Radius() - (float)Math.Abs(Math.Sin(alpha)) * Radius());
			if (num > 0f && num < 180f)
			{
				jfv = Math.Max(jfv, value);
			}
			else if (num > 180f && num < 360f)
			{
				jft = Math.Max(jft, value);
			}
			// With f at 20 and Radius at 100, a label at 180 degrees has a cosine of -1, so value2
			// is 20; a label at 0 degrees gives -180.
			float value2 = f - (Radius() + (float)Math.Cos(alpha) * Radius());
			jfs = Math.Max(jfs, value2);
		}
		AdjustMargins();
	}

	private void AdjustMargins()
	{
		// Half of the space left beside the circle. If both opposite margins are smaller, both are
		// set to it, which centers the circle; if either one is larger, both are left unchanged.
		float num = (jfq.Width - Radius() * 2f) / 2f;
		float num2 = (jfq.Height - Radius() * 2f) / 2f;
		if (jft < num && jfv < num)
		{
			jft = num;
			jfv = num;
		}
		if (jfw < num2 && jfs < num2)
		{
			jfw = num2;
			jfs = num2;
		}
	}
}
