using System;
using System.Drawing;

/// <summary>
/// Maps angle-axis values (kcv) to degrees around a circle and value-axis values (kdc) to distance
/// from the circle's center. The margins kdi, kdk, kdl and kdh, set by MeasureLabels and
/// BalanceMargins, decide where Center lies.
/// </summary>
internal class PolarChartRenderer : spr᫅
{
	internal PolarChartRenderer(ChartAxis A_0, ChartAxis A_1, ChartDataModel A_2, RectangleF A_3, bool A_4)
		: base(A_0, A_1, A_2, A_3)
	{
		ᜂ(A_4);
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
	}

	/// <summary>
	/// Half of the smaller of ᜢ() and ᜤ(), so the circle fits both; for example 300 and 200 give
	/// 100.
	/// </summary>
	internal float Radius()
	{
		if (ᜢ() <= ᜤ())
		{
			return ᜢ() / 2f;
		}
		return ᜤ() / 2f;
	}

	private float GridStep()
	{
		// Distance between rings: with 5 entries in kdc.gfv() and radius 100, there are four gaps
		// of 25.
		return Radius() / (float)(kdc.gfv().Length - 1);
	}

	private int LabelInterval()
	{
		return ScaleUtility.ᜀ(GridStep(), kdc.gft(), kcx);
	}

	private float ValueScale()
	{
		return Radius() / (float)kdc.gfw();
	}

	private float AngleScale()
	{
		// Degrees per unit of kcv.gfw(); a value of 4 gives 90 degrees per unit.
		return 360f / (float)kcv.gfw();
	}

	public override PointF ConvertPoint(float A_0, float A_1)
	{
		float num;
		float num2;
		// kdd decides which argument is the angle value; when it is false the pair is swapped
		// before mapping.
		if (kdd)
		{
			num = A_0;
			num2 = A_1;
		}
		else
		{
			num = A_1;
			num2 = A_0;
		}
		return ToPolarPoint(num, num2);
	}

	private PointF ToPolarPoint(float A_0, float A_1)
	{
		// Each value is shifted by its axis's ᜋ(), so that value maps to angle zero on kcv and to
		// the center on kdc.
		A_0 -= kcv.ᜋ();
		A_1 -= kdc.ᜋ();
		// When MathUtil.ᜀ holds for the shifted radius value, the center is returned and no arc is
		// built.
		if (MathUtil.ᜀ(A_1))
		{
			return Center();
		}
		float num = A_0 * AngleScale();
		float page = A_1 * ValueScale();
		PointF page2 = Center();
		// The point is taken from an arc on the circle of that radius, with -90 as the start angle
		// and num as the sweep.
		return new ArcSegment(new RectangleF(page2.X - page, page2.Y - page, page * 2f, page * 2f), -90.0, num).ᜀ();
	}

	public override PointF Center()
	{
		// Center of the plot area, shifted by the margins kdi and kdl.
		return new PointF(kdi + ᜢ() / 2f, kdl + ᜤ() / 2f);
	}

	protected override void DrawSeries()
	{
		PointF pointF = Center();
		ChartSeries[] array = kcv.gfv();
		foreach (ChartSeries series in array)
		{
			// Each category gets a line from the center to its angle at radius value kdc.gfx(),
			// then its label with A_1 false.
			PointF page = ToPolarPoint(series.ᜀ(), kdc.gfx());
			ᜀ(pointF, page, kdc.ᜊ());
			ᜁ(series, false);
		}
	}

	protected override void DrawCategories()
	{
		for (int i = 0; i < kdc.gfv().Length; i++)
		{
			// Only every LabelInterval()-th ring value is labelled; index 0 always is.
			if (i % LabelInterval() == 0)
			{
				ᜁ(kdc.gfv()[i], true);
			}
		}
	}

	protected override void DrawLabel(ChartSeries A_0, bool A_1)
	{
		// True labels a value-axis entry on the ray at angle kcv.gfx(); false labels a category at
		// its angle on ring kdc.gfx().
		ChartAxis axis = (A_1 ? kdc : kcv);
		float angleValue = (A_1 ? kcv.gfx() : A_0.ᜀ());
		float radiusValue = (A_1 ? A_0.ᜀ() : kdc.gfx());
		PointF anchor = ToPolarPoint(angleValue, radiusValue);
		PointF location = anchor;
		sprḾ label = A_0.ᜀ(kcx.ᜆ(), axis.gft(), axis.ᜊ(), kcx);
		if (A_1)
		{
			// Value labels sit left of the anchor by their width plus kcz and are centered
			// vertically.
			location = new PointF(anchor.X - (label.ᜁ().Width + kcz), anchor.Y - label.ᜁ().Height / 2f);
		}
		else
		{
			float angle = (A_0.ᜀ() - kcv.ᜋ()) * AngleScale();
			// Exact comparisons place the label above (0), to the right (0–180), below (180) or to
			// the left (180–360); any other angle leaves it on the anchor.
			if (angle == 0f)
			{
				location = new PointF(anchor.X - label.ᜁ().Width / 2f, anchor.Y - (label.ᜁ().Height + kcy));
			}
			else if (angle > 0f && angle < 180f)
			{
				location = new PointF(anchor.X + kcy, anchor.Y - label.ᜁ().Height / 2f);
			}
			else if (angle == 180f)
			{
				location = new PointF(anchor.X - label.ᜁ().Width / 2f, anchor.Y + kcy);
			}
			else if (angle > 180f && angle < 360f)
			{
				location = new PointF(anchor.X - label.ᜁ().Width - kcy, anchor.Y - label.ᜁ().Height / 2f);
			}
		}
		label.ᜀ().ᜀ().ᜀ(location.X, location.Y);
		kcx.ᜄ().ᜁ((sprὠ)label.ᜀ());
	}

	protected override void Finish()
	{
	}

	/// <summary>
	/// ᜩ() draws rings at kdc.ᜥ() values, and gfo() draws rings at kdc.gfv() values.
	/// </summary>
	protected override void DrawLayers()
	{
		if (kdc.ᜩ() != null)
		{
			DrawGridLines(false);
		}
		if (kdc.gfo() != null)
		{
			DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool A_0)
	{
		ChartSeries[] array = (A_0 ? kdc.gfv() : kdc.ᜥ());
		sprᴃ lineFormat = ((!A_0) ? kdc.ᜩ() : kdc.gfo());
		ChartSeries[] array2 = array;
		foreach (ChartSeries series in array2)
		{
			// Each ring is a polygon with one vertex per category, so 6 categories give a hexagon.
			PointF[] pointF = new PointF[kcv.gfv().Length];
			for (int i = 0; i < kcv.gfv().Length; i++)
			{
				ChartSeries category = kcv.gfv()[i];
				PointF pointF2 = ToPolarPoint(category.ᜀ(), series.ᜀ());
				pointF[i] = pointF2;
			}
			ᜁ(pointF, lineFormat, A_0);
		}
	}

	protected override void MeasureLabels()
	{
		// kdl starts at kdg plus kcy; the loop then raises kdi, kdk and kdh to the largest amount
		// any category label needs.
		float num5 = kdg + kcy;
		kdl = num5;
		ChartSeries[] array = kcv.gfv();
		foreach (ChartSeries series in array)
		{
			float num2 = (series.ᜀ() - kcv.ᜋ()) * AngleScale();
			double page = MathUtil.ᜄ(num2);
			sprḾ label = series.ᜀ(kcx.ᜆ(), kcv.gft(), kcv.ᜊ(), kcx);
			float num3 = label.ᜁ().Width + kcy;
			if (num2 == 0f || num2 == 180f)
			{
				kdi = Math.Max(kdi, num3 / 2f - Radius());
				kdk = Math.Max(kdk, num3 / 2f - Radius());
			}
			// Label width plus gap, minus the room between the point and the circle's side; where
			// the sine is 1, the full width counts.
			float num4 = num3 - (Radius() - (float)Math.Abs(Math.Sin(page)) * Radius());
			if (num2 > 0f && num2 < 180f)
			{
				kdk = Math.Max(kdk, num4);
			}
			else if (num2 > 180f && num2 < 360f)
			{
				kdi = Math.Max(kdi, num4);
			}
			float num6 = num5 - (Radius() + (float)Math.Cos(page) * Radius());
			kdh = Math.Max(kdh, num6);
		}
		BalanceMargins();
	}

	private void BalanceMargins()
	{
		// If both side margins are under the slack around the circle, both take the slack, which
		// centers it; width 400 with radius 100 gives 100 each side.
		float num = (kdf.Width - Radius() * 2f) / 2f;
		float num2 = (kdf.Height - Radius() * 2f) / 2f;
		if (kdi < num && kdk < num)
		{
			kdi = num;
			kdk = num;
		}
		if (kdl < num2 && kdh < num2)
		{
			kdl = num2;
			kdh = num2;
		}
	}
}
