/*
 * Places chart values on a circle: kic values become angles and kij values become distances from a
 * center point. MapToPoint swaps its two arguments when kik is set, then ComputePoint turns the
 * pair into a point on a ring around GetCenter(). ComputeLayout widens kip, kir, kis and kio to
 * fit the angle labels, then CenterPlot evens them out. GetCenter reads kip and kis, so it should
 * run after the layout step.
 */
#nullable disable
using System.Drawing;

internal class PolarChartPlane : sprḼ
{
	internal PolarChartPlane(ChartAxis A_0, ChartAxis A_1, sprᤧ A_2, RectangleF A_3, bool A_4)
		: base(A_0, A_1, A_2, A_3)
	{
		ᜂ(A_4);
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType GetPlaneType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
	}

	/// <summary>
	/// The radius is half the smaller of ᜢ() and ᜤ(), so the circle fits both ways; 300 by 200
	/// gives 100.
	/// </summary>
	internal float GetRadius()
	{
		if (ᜢ() <= ᜤ())
		{
			return ᜢ() / 2f;
		}
		return ᜤ() / 2f;
	}

	private float GetStepLength()
	{
		// Splits the radius into one step per gap between kij labels; five labels on radius 100
		// give 25.
		return GetRadius() / (float)(kij.gno().Length - 1);
	}

	private int GetLabelInterval()
	{
		return AxisScaleUtil.ᜀ(GetStepLength(), kij.gnm(), kie);
	}

	private float GetRadiusScale()
	{
		return GetRadius() / kij.gnp();
	}

	private float GetAngleStep()
	{
		// With kic.gnp() of 6, one unit is 60 degrees.
		return 360f / kic.gnp();
	}

	public override PointF MapToPoint(float A_0, float A_1)
	{
		float num = (kik ? A_1 : A_0);
		float a = (kik ? A_0 : A_1);
		return ComputePoint(a, num);
	}

	private PointF ComputePoint(float A_0, float A_1)
	{
		// Subtracting each axis's ᜋ() makes that value sit at angle zero and at the center.
		A_0 -= kic.ᜋ();
		A_1 -= kij.ᜋ();
		if (ColorMath.ᜀ(A_1))
		{
			return GetCenter();
		}
		float num = A_0 * GetAngleStep();
		float num2 = A_1 * GetRadiusScale();
		PointF pointF = GetCenter();
		// The ring is a square of side 2r around the center; value 3 at scale 25 gives r = 75.
		RectangleF oval = new RectangleF(pointF.X - num2, pointF.Y - num2, num2 * 2f, num2 * 2f);
		return new ArcSegment(oval, -90.0, num).ᜀ();
	}

	public override PointF GetCenter()
	{
		return new PointF(kip + ᜢ() / 2f, kis + ᜤ() / 2f);
	}

	protected override void DrawSeries()
	{
		PointF pointF = GetCenter();
		AxisLabel[] array = kic.gno();
		for (int i = 0; i < array.Length; i++)
		{
			AxisLabel label = array[i];
			// Each kic label gets a spoke from the center out to the kij.gnq() distance.
			PointF a = ComputePoint(label.ᜀ(), kij.gnq());
			ᜀ(pointF, a, kij.ᜊ());
			ᜁ(label, false);
		}
	}

	protected override void DrawAxisLabels()
	{
		for (int num = 0; num < kij.gno().Length; num++)
		{
			// Only every GetLabelInterval()-th kij label is drawn; an interval of 2 draws indices
			// 0, 2 and 4.
			if (num % GetLabelInterval() == 0)
			{
				ᜁ(kij.gno()[num], true);
			}
		}
	}

	protected override void DrawDataLabel(AxisLabel A_0, bool A_1)
	{
		ChartAxis axis;
		float angle;
		float radius;
		if (A_1)
		{
			axis = kij;
			angle = kic.gnq();
			radius = A_0.ᜀ();
		}
		else
		{
			axis = kic;
			angle = A_0.ᜀ();
			radius = kij.gnq();
		}
		PointF point = ComputePoint(angle, radius);
		PointF location = point;
		LabelLayout layout = A_0.ᜀ(kie.ᜆ(), axis.gnm(), axis.ᜊ(), kie);
		if (A_1)
		{
			// kij labels go left of their point, kig away and centered vertically.
			location = new PointF(point.X - (layout.ᜁ().Width + kig), point.Y - layout.ᜁ().Height / 2f);
		}
		else
		{
			float degrees = (A_0.ᜀ() - kic.ᜋ()) * GetAngleStep();
			// Labels at 0 degrees go above, at 180 below, between them to the right and past 180
			// to the left; any other angle keeps the raw point.
			if (degrees == 0f)
			{
				location = new PointF(point.X - layout.ᜁ().Width / 2f, point.Y - (layout.ᜁ().Height + kif));
			}
			else if (degrees > 0f && degrees < 180f)
			{
				location = new PointF(point.X + kif, point.Y - layout.ᜁ().Height / 2f);
			}
			else if (degrees == 180f)
			{
				location = new PointF(point.X - layout.ᜁ().Width / 2f, point.Y + kif);
			}
			else if (degrees > 180f && degrees < 360f)
			{
				location = new PointF(point.X - layout.ᜁ().Width - kif, point.Y - layout.ᜁ().Height / 2f);
			}
		}
		layout.ᜀ().ᜀ().ᜀ(location.X, location.Y);
		kie.ᜄ().ᜁ((ChartElement)layout.ᜀ());
	}

	protected override void ResetLayout()
	{
	}

	protected override void DrawLegend()
	{
		if (kij.ᜩ() != null)
		{
			DrawSeriesLines(false);
		}
		if (kij.gnh() != null)
		{
			DrawSeriesLines(true);
		}
	}

	private void DrawSeriesLines(bool A_0)
	{
		AxisLabel[] array = (A_0 ? kij.gno() : kij.ᜥ());
		sprỼ style = (A_0 ? kij.gnh() : kij.ᜩ());
		for (int i = 0; i < array.Length; i++)
		{
			AxisLabel value = array[i];
			PointF[] points = new PointF[kic.gno().Length];
			// A series line has one point per kic label, at that label's angle and the series
			// value's distance.
			for (int j = 0; j < kic.gno().Length; j++)
			{
				AxisLabel category = kic.gno()[j];
				points[j] = ComputePoint(category.ᜀ(), value.ᜀ());
			}
			ᜁ(points, style, A_0);
		}
	}

	protected override void ComputeLayout()
	{
		float top = kin + kif;
		kis = top;
		AxisLabel[] array = kic.gno();
		for (int i = 0; i < array.Length; i++)
		{
			AxisLabel label = array[i];
			float num = (label.ᜀ() - kic.ᜋ()) * GetAngleStep();
			double num2 = ColorMath.ᜄ(num);
			LabelLayout obj = label.ᜀ(kie.ᜆ(), kic.gnm(), kic.ᜊ(), kie);
			RectangleF rectangleF = obj.ᜁ();
			float num3 = rectangleF.Width + kif;
			if (num == 0f || num == 180f)
			{
				kip = System.Math.Max(kip, num3 / 2f - GetRadius());
				// Widens the right margin from its own current value, so the horizontal labels
				// have room on both sides.
				kir = System.Math.Max(kir, num3 / 2f - GetRadius());
			}
			// How far the label sticks out past the circle's side; at 90 degrees sin is 1, so the
			// whole width plus gap counts.
			float num4 = num3 - (GetRadius() - (float)System.Math.Abs(System.Math.Sin(num2)) * GetRadius());
			if (num > 0f && num < 180f)
			{
				kir = System.Math.Max(kir, num4);
			}
			else if (num > 180f && num < 360f)
			{
				kip = System.Math.Max(kip, num4);
			}
			// At 0 degrees cos is 1, giving top minus 2r; at 180 this gives top itself.
			float num5 = top - (GetRadius() + (float)System.Math.Cos(num2) * GetRadius());
			kio = System.Math.Max(kio, num5);
		}
		CenterPlot();
	}

	private void CenterPlot()
	{
		// Half the spare width; width 400 with radius 150 gives 50, used only when both sides
		// already fit inside it.
		float num = (kim.Width - GetRadius() * 2f) / 2f;
		float num2 = (kim.Height - GetRadius() * 2f) / 2f;
		if (kip < num && kir < num)
		{
			kip = num;
			kir = num;
		}
		if (kis < num2 && kio < num2)
		{
			kis = num2;
			kio = num2;
		}
	}
}
