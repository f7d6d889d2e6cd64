/*
 * Maps two-axis values onto a circular plane and draws it. fhj sets the angle through AngularUnit,
 * and fhq sets the distance from the center through RadialUnit. Both the grid and the series pass
 * through MapPolar. ComputeLayout first grows the margins fhw, fhy, fhz and fhv so the angular
 * labels fit. CenterPlane then centers the circle in fht when the margins allow it, and Center
 * depends on those margins.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : spr៉
{
	internal PolarChartPlane(sprỗ A_0, sprỗ A_1, ChartLayoutBounds A_2, RectangleF A_3, bool A_4)
		: base(A_0, A_1, A_2, A_3)
	{
		ᜂ(A_4);
	}

	[SpecialName]
	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Polar;
	}

	[SpecialName]
	internal float Radius()
	{
		// Uses half of the smaller of ᜢ() and ᜤ() so the circle fits both; for example, 300 and
		// 200 give 100.
		if (ᜢ() > ᜤ())
		{
			return ᜤ() / 2f;
		}
		return ᜢ() / 2f;
	}

	[SpecialName]
	private float TickSpacing()
	{
		// Divides the radius into the gaps between the ticks of fhq.mad(); 5 ticks on a radius of
		// 100 give 25.
		return Radius() / (float)(fhq.mad().Length - 1);
	}

	[SpecialName]
	private int LabelInterval()
	{
		return sprា.ᜀ(TickSpacing(), fhq.mab(), fhl);
	}

	[SpecialName]
	private float RadialUnit()
	{
		return Radius() / (float)fhq.mae();
	}

	[SpecialName]
	private float AngularUnit()
	{
		// Gives degrees per angular step; an fhj.mae() of 8 gives 45.
		return 360f / (float)fhj.mae();
	}

	public override PointF MapToPoint(float A_0, float A_1)
	{
		float A_2;
		float A_3;
		// fhr decides which argument is the angular value; when it is false, the two arguments are
		// swapped.
		if (fhr)
		{
			A_2 = A_0;
			A_3 = A_1;
		}
		else
		{
			A_2 = A_1;
			A_3 = A_0;
		}
		return MapPolar(A_2, A_3);
	}

	private PointF MapPolar(float A_0, float A_1)
	{
		// Shifts both values by their axis start ᜋ(), so the axis start maps to angle zero and to
		// the center.
		A_0 -= fhj.ᜋ();
		A_1 -= fhq.ᜋ();
		if (MathUtil.ᜀ(A_1))
		{
			return Center();
		}
		float num = A_0 * AngularUnit();
		float num2 = A_1 * RadialUnit();
		PointF center = Center();
		RectangleF A_2 = new RectangleF(center.X - num2, center.Y - num2, num2 * 2f, num2 * 2f);
		// The arc lies on a circle of radius num2 around the center, starts at -90 degrees and
		// sweeps the mapped angle.
		ArcGeometry arcGeometry = new ArcGeometry(A_2, -90.0, num);
		return arcGeometry.ᜀ();
	}

	public override PointF Center()
	{
		return new PointF(fhw + ᜢ() / 2f, fhz + ᜤ() / 2f);
	}

	protected override void DrawSeries()
	{
		PointF A_ = Center();
		sprᷯ[] array = fhj.mad();
		for (int i = 0; i < array.Length; i++)
		{
			sprᷯ sprᷯ = array[i];
			// Draws a spoke from the center out to the outermost radial value fhq.maf(), then
			// draws the category label.
			PointF to = MapPolar(sprᷯ.ᜀ(), fhq.maf());
			ᜀ(A_, to, fhq.ᜊ());
			ᜁ(sprᷯ, false);
		}
	}

	protected override void DrawMarkers()
	{
		for (int i = 0; i < fhq.mad().Length; i++)
		{
			// Labels only every LabelInterval()-th tick; an interval of 2 labels ticks 0, 2 and 4.
			if (i % LabelInterval() == 0)
			{
				ᜁ(fhq.mad()[i], true);
			}
		}
	}

	protected override void DrawPointLabel(sprᷯ A_0, bool A_1)
	{
		sprỗ sprỗ = null;
		float num = 0f;
		float num2 = 0f;
		if (A_1)
		{
			sprỗ = fhq;
			num = fhj.maf();
			num2 = A_0.ᜀ();
		}
		else
		{
			sprỗ = fhj;
			num = A_0.ᜀ();
			num2 = fhq.maf();
		}
		PointF point = MapPolar(num, num2);
		PointF pointF = point;
		ChartTextBlock textBlock = A_0.ᜀ(fhl.ᜆ(), sprỗ.mab(), sprỗ.ᜊ(), fhl);
		if (A_1)
		{
			// Places the radial label to the left of its point, its width plus fhn away, and
			// centers it vertically.
			pointF = new PointF(point.X - (textBlock.ᜁ().Width + fhn), point.Y - textBlock.ᜁ().Height / 2f);
		}
		else
		{
			float value = (A_0.ᜀ() - fhj.ᜋ()) * AngularUnit();
			// Places the label above at 0 degrees, right between 0 and 180, below at 180 and left
			// between 180 and 360; any other angle leaves it at the point.
			if (value == 0f)
			{
				pointF = new PointF(point.X - textBlock.ᜁ().Width / 2f, point.Y - (textBlock.ᜁ().Height + fhm));
			}
			else if (value > 0f && value < 180f)
			{
				pointF = new PointF(point.X + fhm, point.Y - textBlock.ᜁ().Height / 2f);
			}
			else if (value == 180f)
			{
				pointF = new PointF(point.X - textBlock.ᜁ().Width / 2f, point.Y + fhm);
			}
			else if (value > 180f && value < 360f)
			{
				pointF = new PointF(point.X - textBlock.ᜁ().Width - fhm, point.Y - textBlock.ᜁ().Height / 2f);
			}
		}
		textBlock.ᜀ().ᜀ().ᜀ(pointF.X, pointF.Y);
		fhl.ᜄ().ᜁ((DrawingElement)textBlock.ᜀ());
	}

	protected override void ResetState()
	{
	}

	protected override void RenderElements()
	{
		if (fhq.ᜩ() != null)
		{
			DrawGridLines(false);
		}
		if (fhq.lzw() != null)
		{
			DrawGridLines(true);
		}
	}

	private void DrawGridLines(bool A_0)
	{
		sprᷯ[] array = null;
		ChartLabelGroup labelGroup = null;
		if (A_0)
		{
			array = fhq.mad();
			labelGroup = fhq.lzw();
		}
		else
		{
			array = fhq.ᜥ();
			labelGroup = fhq.ᜩ();
		}
		sprᷯ[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			sprᷯ sprᷯ = array2[i];
			// Each grid ring is a polygon with one vertex per angular category, set at this radial
			// value.
			PointF[] array3 = new PointF[fhj.mad().Length];
			for (int j = 0; j < fhj.mad().Length; j++)
			{
				sprᷯ sprᷯ2 = fhj.mad()[j];
				PointF to = MapPolar(sprᷯ2.ᜀ(), sprᷯ.ᜀ());
				array3[j] = to;
			}
			ᜁ(array3, labelGroup, A_0);
		}
	}

	protected override void ComputeLayout()
	{
		float num = fhu + fhm;
		fhz = num;
		int num2 = 0;
		while (true)
		{
			if (num2 >= fhj.mad().Length)
			{
				CenterPlane();
				return;
			}
			sprᷯ sprᷯ = fhj.mad()[num2];
			float value = (sprᷯ.ᜀ() - fhj.ᜋ()) * AngularUnit();
			double num3 = MathUtil.ᜄ(value);
			ChartTextBlock textBlock = sprᷯ.ᜀ(fhl.ᜆ(), fhj.mab(), fhj.ᜊ(), fhl);
			float num4 = textBlock.ᜁ().Width + fhm;
			// Labels at the top and bottom are centered, so each side needs half the label width
			// beyond the radius.
			if (value == 0f || value == 180f)
			{
				fhw = Math.Max(fhw, num4 / 2f - Radius());
				fhy = Math.Max(fhy, num4 / 2f - Radius());
			}
			// Gives the label width minus the horizontal gap from the point to the circle's side;
			// when sin is 1, the whole width overflows.
			float num6 = num4 - (Radius() - (float)Math.Abs(Math.Sin(num3)) * Radius());
			if (value > 0f && value < 180f)
			{
				fhy = Math.Max(fhy, num6);
			}
			else if (value > 180f && value < 360f)
			{
				fhw = Math.Max(fhw, num6);
			}
			// Raises fhv to the largest value of the top start minus the point's vertical depth, R
			// + R·cos.
			float num5 = num - (Radius() + (float)Math.Cos(num3) * Radius());
			fhv = Math.Max(fhv, num5);
			num2++;
		}
	}

	private void CenterPlane()
	{
		// Gives the spare space on each side. A margin is replaced only when both margins on that
		// axis are smaller, which keeps any label overflow.
		float num = (fht.Width - Radius() * 2f) / 2f;
		float num2 = (fht.Height - Radius() * 2f) / 2f;
		if (fhw < num && fhy < num)
		{
			fhw = num;
			fhy = num;
		}
		if (fhz < num2 && fhv < num2)
		{
			fhz = num2;
			fhv = num2;
		}
	}
}
