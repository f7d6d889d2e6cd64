/*
 * Maps chart values onto a circle: axis ltq supplies angles and axis ltr radii, and the public ᜁ
 * swaps its two inputs when lts is false. ToPolarPoint turns an (angle, radius) pair into a point
 * around ᜆ(), the centre offset by margins ltm and lto. ᜋ grows the four margins to fit angular
 * labels and BalanceMargins then evens them out. ᜇ, ᜈ and ᜊ draw spokes, radial labels and grid
 * rings, each placed through ToPolarPoint.
 */
using System;

internal class PolarChartPlane : acy
{
	internal PolarChartPlane(fu axes, sprយ owner, System.Drawing.RectangleF bounds, bool flag)
		: base(axes.ᜀ(), axes.ᜁ(), owner, bounds, flag)
	{
		ᜱ();
	}

	public override System.Drawing.PointF ᜁ(float first, float second)
	{
		float angleValue;
		float radiusValue;
		if (lts)
		{
			angleValue = first;
			radiusValue = second;
		}
		else
		{
			angleValue = second;
			radiusValue = first;
		}
		return ToPolarPoint(angleValue, radiusValue);
	}

	private System.Drawing.PointF ToPolarPoint(float angleValue, float radiusValue)
	{
		// Both values are shifted by the ᜋ() of their axis before scaling, so a value equal to
		// that ᜋ() becomes zero.
		angleValue -= ltq.ᜬ().ᜋ();
		radiusValue -= ltr.ᜬ().ᜋ();
		// When sprℊ.ᜀ holds for the shifted radius, the centre is returned without building an
		// arc.
		if (sprℊ.ᜀ((double)radiusValue))
		{
			return ᜆ();
		}

		// Example: with ltq.ᜬ().ᜅ() at 12 the angle scale is 30, so a shifted angle of 3 gives 90
		// degrees.
		float angle = angleValue * AngleScale();
		float radius = radiusValue * RadiusScale();
		System.Drawing.PointF center = ᜆ();
		System.Drawing.RectangleF circle =
			new System.Drawing.RectangleF(center.X - radius,
			                              center.Y - radius,
			                              radius * 2,
			                              radius * 2);
		// The arc lies on a circle of the scaled radius about the centre, starts at -90 and sweeps
		// the scaled angle; its ᜀ() supplies the returned point.
		bun arc = new bun(circle, -90, angle);
		return arc.ᜀ();
	}

	public override System.Drawing.PointF ᜆ()
	{
		return new System.Drawing.PointF(ltm + ᜯ() / 2f, lto + lty() / 2f);
	}

	protected override bki ᜇ()
	{
		System.Drawing.PointF center = ᜆ();

		bki group = new bki();

		// ltt.ᜀ(group) and ltt.ᜂ() bracket the drawing calls here and in ᜈ, so keep them paired
		// when adding calls.
		ltt.ᜀ(group);

		foreach (sprᣵ tick in ltq.ᜬ().ᜇ())
		{
			// Each spoke runs from the centre to the angular tick's point at the radial axis's ᜈ()
			// value.
			System.Drawing.PointF end = ToPolarPoint(tick.ᜀ(), ltr.ᜬ().ᜈ());
			ᜀ(center, end, ltr.ᜅ());
			ᜁ(tick, false);
		}

		ltt.ᜂ();

		return group;
	}

	protected override bki ᜈ()
	{
		bki group = new bki();

		ltt.ᜀ(group);

		for (int index = 0; index < ltr.ᜬ().ᜇ().Length; index++)
		{
			// Only every RadialLabelInterval()-th radial tick gets a label, starting with index 0;
			// an interval of 2 over five ticks labels indices 0, 2 and 4.
			if (index % RadialLabelInterval() == 0)
			{
				ᜁ(ltr.ᜬ().ᜇ()[index], true);
			}
		}

		ltt.ᜂ();

		return group;
	}

	protected override void ᜀ(sprᣵ tick, bool radial)
	{
		adf axis;
		if (!radial)
		{
			axis = ltq;
		}
		else
		{
			axis = ltr;
		}

		float angleValue;
		// Radial labels sit at the angular axis's ᜈ() angle with their own value as radius;
		// angular labels sit at their own angle on the radial axis's ᜈ() radius.
		if (radial)
		{
			angleValue = ltq.ᜬ().ᜈ();
		}
		else
		{
			angleValue = tick.ᜀ();
		}

		float radiusValue;
		if (radial)
		{
			radiusValue = tick.ᜀ();
		}
		else
		{
			radiusValue = ltr.ᜬ().ᜈ();
		}

		System.Drawing.PointF anchor = ToPolarPoint(angleValue, radiusValue);
		System.Drawing.PointF position = anchor;
		bvd label = tick.ᜀ(ltt.ᜈ(), axis.lxh(), axis.ᜅ(), ltt);

		if (radial)
		{
			// Radial labels go left of the anchor by their width plus the gap ltr.ᜆ(), centred
			// vertically.
			position = new System.Drawing.PointF(anchor.X - (label.ᜂ().Width + ltr.ᜆ()),
			                                     anchor.Y - label.ᜂ().Height / 2f);
		}
		else
		{
			float angle = (tick.ᜀ() - ltq.ᜬ().ᜋ()) * AngleScale();
			// Angular labels are placed by scaled angle: 0 centres above, (0,180) goes right, 180
			// centres below, (180,360) goes left; any other angle, such as 360, leaves the label
			// at the anchor.
			if (angle == 0f)
			{
				position = new System.Drawing.PointF(anchor.X - label.ᜂ().Width / 2f,
				                                     anchor.Y - (label.ᜂ().Height + ltq.ᜆ()));
			}
			else if (angle > 0f && angle < 180f)
			{
				position = new System.Drawing.PointF(anchor.X + ltq.ᜆ(),
				                                     anchor.Y - label.ᜂ().Height / 2f);
			}
			else if (angle == 180f)
			{
				position = new System.Drawing.PointF(anchor.X - label.ᜂ().Width / 2f,
				                                     anchor.Y + ltq.ᜆ());
			}
			else if (angle > 180f && angle < 360f)
			{
				position = new System.Drawing.PointF(anchor.X - label.ᜂ().Width - ltq.ᜆ(),
				                                     anchor.Y - label.ᜂ().Height / 2f);
			}
		}

		label.ᜃ().ᜀ().ᜀ(position.X, position.Y);
		ltt.ᜅ().ᜁ((sprᮞ)label.ᜃ());
	}

	protected override void ᜌ()
	{
	}

	protected override void ᜊ()
	{
		// The ᜧ() style pairs with ticks ᜊ() and lxb() with ticks ᜇ(); each set is drawn only when
		// its style is set.
		if (ltr.ᜧ() != null)
		{
			DrawGridLines(false);
		}

		if (ltr.lxb() != null)
		{
			DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool major)
	{
		sprᣵ[] radialTicks;
		if (major)
		{
			radialTicks = ltr.ᜬ().ᜇ();
		}
		else
		{
			radialTicks = ltr.ᜬ().ᜊ();
		}

		anu lineStyle;
		if (major)
		{
			lineStyle = ltr.lxb();
		}
		else
		{
			lineStyle = ltr.ᜧ();
		}

		foreach (sprᣵ radialTick in radialTicks)
		{
			// Each ring is a polygon through one point per angular tick at this radial tick's
			// value, not a true circle.
			System.Drawing.PointF[] points = new System.Drawing.PointF[ltq.ᜬ().ᜇ().Length];
			for (int index = 0; index < ltq.ᜬ().ᜇ().Length; index++)
			{
				sprᣵ angularTick = ltq.ᜬ().ᜇ()[index];
				points[index] = ToPolarPoint(angularTick.ᜀ(), radialTick.ᜀ());
			}

			ᜁ(points, lineStyle, major);
		}
	}

	protected override void ᜋ()
	{
		// The top margin is set directly to the angular axis's lxl() plus its gap ᜆ(), while ltm,
		// ltn and ltp can only be raised by the Math.Max calls below.
		float labelOffset = ltq.lxl() + ltq.ᜆ();

		lto = labelOffset;

		foreach (sprᣵ tick in ltq.ᜬ().ᜇ())
		{
			float angle = (tick.ᜀ() - ltq.ᜬ().ᜋ()) * AngleScale();
			double radians = sprℊ.ᜅ(angle);

			bvd label = tick.ᜀ(ltt.ᜈ(), ltq.lxh(), ltq.ᜅ(), ltt);
			float labelWidth = label.ᜂ().Width + ltq.ᜆ();

			if (angle == 0f || angle == 180f)
			{
				// Labels at 0 or 180 degrees are centred on their anchor, so each side needs half
				// the label width beyond the radius.
				ltm = Math.Max(ltm, labelWidth / 2f - Radius());
				ltn = Math.Max(ltn, labelWidth / 2f - Radius());
			}

			// Example: with Radius 100 and a 60-wide label, 90 degrees gives sin 1 and an overhang
			// of 60, while 30 degrees gives 60 - 50 = 10.
			float overhang = labelWidth - (Radius() - (float)Math.Abs(Math.Sin(radians)) * Radius());

			if (angle > 0f && angle < 180f)
			{
				ltn = Math.Max(ltn, overhang);
			}
			else if (angle > 180f && angle < 360f)
			{
				ltm = Math.Max(ltm, overhang);
			}

			// Example: at 180 degrees cos is -1, so the whole labelOffset is needed; at 0 degrees
			// it shrinks by twice the radius.
			float bottom = labelOffset - (Radius() + (float)Math.Cos(radians) * Radius());
			ltp = Math.Max(ltp, bottom);
		}

		BalanceMargins();
	}

	private void BalanceMargins()
	{
		// A negative radius clears all four margins before balancing.
		if (Radius() < 0f)
		{
			ltm = 0f;
			ltn = 0f;
			lto = 0f;
			ltp = 0f;
		}

		float horizontal = (ltu.Width - Radius() * 2f) / 2f;
		float vertical = (ltu.Height - Radius() * 2f) / 2f;

		// Margins are evened only when both sides are below the centring value: with ltu.Width 400
		// and Radius 100 it is 100, so margins 20 and 30 both become 100, but 20 and 120 stay
		// unchanged.
		if (ltm < horizontal && ltn < horizontal)
		{
			ltm = horizontal;
			ltn = horizontal;
		}

		if (lto < vertical && ltp < vertical)
		{
			lto = vertical;
			ltp = vertical;
		}
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType ᜅ()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
	}

	internal float Radius()
	{
		// Radius is half the smaller of ᜯ() and lty(); 300 by 200 gives 100.
		if (!(ᜯ() > lty()))
		{
			return ᜯ() / 2f;
		}
		return lty() / 2f;
	}

	private float RadialLabelSpacing()
	{
		return Radius() / (ltr.ᜬ().ᜇ().Length - 1);
	}

	private int RadialLabelInterval()
	{
		return sprᡭ.ᜀ(RadialLabelSpacing(), ltr.lxh(), ltt);
	}

	private float RadiusScale()
	{
		// Radial scale is Radius divided by the radial axis's ᜅ(), turning shifted values into
		// lengths.
		return Radius() / ltr.ᜬ().ᜅ();
	}

	private float AngleScale()
	{
		return 360f / ltq.ᜬ().ᜅ();
	}
}
