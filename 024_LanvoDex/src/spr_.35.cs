/*
 * Lays out and draws a polar (radar-style) chart plane. Angles come from the kps axis and radii
 * from the kpz axis. ᜂ first sizes the margins kqf, kqh, kqi and kqe so the angle labels fit, and
 * ᜅ may then widen them to centre the circle. ᜈ and ᜀ(float, float) use those margins to turn data
 * pairs into points for spokes, labels and the series outlines.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System;
using System.Drawing;

internal class sprᰭ: pu
{
	internal sprᰭ(sprὊ A_0, sprὊ A_1, sprᣣ A_2, RectangleF A_3, bool A_4): base(A_0, A_1, A_2, A_3)
	{
		ᜂ(A_4);
	}

	public override DmlChartPlaneType ᜉ()
	{
        return DmlChartPlaneType.Polar;
	}

	internal float ᜎ()
	{
		// The radius is half the smaller of the two sizes, so the circle fits: 300 by 200 gives
		// 100.
		if (ᜢ() > ᜤ())
		{
			return ᜤ() / 2f;
		}
		return ᜢ() / 2f;
	}

	private float ᜋ()
	{
		// Radius per kpz item gap: with 5 items and radius 100 this is 25.
		return ᜎ() / (float)(kpz.gpu().Length - 1);
	}

	private int ᜊ()
	{
		return sprៃ.ᜀ(ᜋ(), kpz.gps(), kpu);
	}

	private float ᜇ()
	{
		return ᜎ() / (float)kpz.gpv();
	}

	private float ᜆ()
	{
		// Degrees per unit of kps, so the kps range spans the full circle.
		return 360f / (float)kps.gpv();
	}

	public override PointF ᜇ(float A_0, float A_1)
	{
		// kqa decides which argument is the angle and which is the radius.
		if (kqa)
		{
			return ᜀ(A_0, A_1);
		}
		return ᜀ(A_1, A_0);
	}

	private PointF ᜀ(float A_0, float A_1)
	{
		// Values are shifted by each axis' ᜋ() before scaling.
		A_0 -= kps.ᜋ();
		A_1 -= kpz.ᜋ();
		if (spr᳸.ᜀ(A_1))
		{
			return ᜈ();
		}
		float a = A_0 * ᜆ();
		float a2 = A_1 * ᜇ();
		PointF pointF = ᜈ();
		RectangleF rectangleF = new RectangleF(pointF.X - a2, pointF.Y - a2, a2 * 2f, a2 * 2f);
		// The box is centred on ᜈ() with the scaled value as its half-side, and the angle is
		// measured from -90.
		sprᯓ spr = new sprᯓ(rectangleF, -90.0, a);
		return spr.ᜀ();
	}

	public override PointF ᜈ()
	{
		return new PointF(kqf + ᜢ() / 2f, kqi + ᜤ() / 2f);
	}

	protected override void ᜀ()
	{
		PointF pointF = ᜈ();
		sprṘ[] array = kps.gpu();
		for (int num = 0; num < array.Length; num++)
		{
			sprṘ item = array[num];
			PointF point = ᜀ(item.ᜀ(), kpz.gpw());
			ᜀ(pointF, point, kpz.ᜊ());
			ᜁ(item, false);
		}
	}

	protected override void ᜄ()
	{
		for (int index = 0; index < kpz.gpu().Length; index++)
		{
			// Only every ᜊ()-th kpz item gets a label, so index 0 is always labelled.
			if (index % ᜊ() == 0)
			{
				ᜁ(kpz.gpu()[index], true);
			}
		}
	}

	protected override void ᜀ(sprṘ A_0, bool A_1)
	{
		sprὊ a = A_1 ? kpz : kps;
		float x = A_1 ? kps.gpw() : A_0.ᜀ();
		float y = A_1 ? A_0.ᜀ() : kpz.gpw();
		PointF pointF = ᜀ(x, y);
		PointF location = pointF;
		sprᰓ form = A_0.ᜀ(kpu.ᜆ(), a.gps(), a.ᜊ(), kpu);
		RectangleF bounds = form.ᜁ();
		if (A_1)
		{
			// Value labels sit left of the point, kpw away and vertically centred.
			location = new PointF(pointF.X - (bounds.Width + kpw), pointF.Y - bounds.Height / 2f);
		}
		else
		{
			float angle = (A_0.ᜀ() - kps.ᜋ()) * ᜆ();
			// Angle labels go above at 0, right below 180, below at 180 and left beyond 180.
			if (angle == 0f)
			{
				location = new PointF(pointF.X - bounds.Width / 2f, pointF.Y - (bounds.Height + kpv));
			}
			else if (angle > 0f && angle < 180f)
			{
				location = new PointF(pointF.X + kpv, pointF.Y - bounds.Height / 2f);
			}
			else if (angle == 180f)
			{
				location = new PointF(pointF.X - bounds.Width / 2f, pointF.Y + kpv);
			}
			else if (angle > 180f && angle < 360f)
			{
				location = new PointF(pointF.X - bounds.Width - kpv, pointF.Y - bounds.Height / 2f);
			}
		}
		form.ᜀ().ᜀ().ᜀ(location.X, location.Y);
		kpu.ᜄ().ᜁ(form.ᜀ());
	}

	protected override void ᜃ()
	{
	}

	protected override void ᜁ()
	{
		if (kpz.ᜩ() != null)
		{
			ᜀ(false);
		}
		if (kpz.gpn() != null)
		{
			ᜀ(true);
		}
	}

	private void ᜀ(bool A_0)
	{
		// Each kpz item becomes one closed ring of points, one point per kps item.
		sprṘ[] obj = (A_0 ? kpz.gpu() : kpz.ᜥ());
		sprṞ spr = (A_0 ? kpz.gpn() : kpz.ᜩ());
		sprṘ[] obj2 = obj;
		for (int num = 0; num < obj2.Length; num++)
		{
			sprṘ sprṘ = obj2[num];
			PointF[] array = new PointF[kps.gpu().Length];
			for (int num2 = 0; num2 < kps.gpu().Length; num2++)
			{
				sprṘ item = kps.gpu()[num2];
				PointF point = ᜀ(item.ᜀ(), sprṘ.ᜀ());
				array[num2] = point;
			}
			ᜁ(array, spr, A_0);
		}
	}

	protected override void ᜂ()
	{
		float top = kqd + kpv;
		kqi = top;
		sprṘ[] items = kps.gpu();
		for (int index = 0; index < items.Length; index++)
		{
			sprṘ item = items[index];
			float angle = (item.ᜀ() - kps.ᜋ()) * ᜆ();
			double radians = spr᳸.ᜄ(angle);
			sprᰓ form = item.ᜀ(kpu.ᜆ(), kps.gps(), kps.ᜊ(), kpu);
			RectangleF bounds = form.ᜁ();
			float width = bounds.Width + kpv;
			if (angle == 0f || angle == 180f)
			{
				kqf = Math.Max(kqf, width / 2f - ᜎ());
				kqh = Math.Max(kqh, width / 2f - ᜎ());
			}
			// Overflow is how far the label juts past the circle's side. At 90 degrees sin is 1,
			// so the whole width counts.
			float overflow = width - (ᜎ() - (float)Math.Abs(Math.Sin(radians)) * ᜎ());
			if (angle > 0f && angle < 180f)
			{
				kqh = Math.Max(kqh, overflow);
			}
			else if (angle > 180f && angle < 360f)
			{
				kqf = Math.Max(kqf, overflow);
			}
			float bottom = top - (ᜎ() + (float)Math.Cos(radians) * ᜎ());
			kqe = Math.Max(kqe, bottom);
		}
		ᜅ();
	}

	private void ᜅ()
	{
		// The spare space on each side once the diameter is taken off: width 300 and radius 100
		// give 50.
		float num = (kqc.Width - ᜎ() * 2f) / 2f;
		float num2 = (kqc.Height - ᜎ() * 2f) / 2f;
		// Only when both margins fit inside that space are they set equal, which centres the
		// circle.
		if (kqf < num && kqh < num)
		{
			kqf = num;
			kqh = num;
		}
		if (kqi < num2 && kqe < num2)
		{
			kqi = num2;
			kqe = num2;
		}
	}
}
