/*
 * Projects chart values onto a circle, with the uft axis supplying the angle and the ufu axis
 * supplying the radius, both measured from each axis's rfg() origin. ComputeBounds grows the
 * margins ufp, ufq, ufr and ufs to fit the angle labels, and AdjustMargins then centres the circle
 * in ufx. BuildSeriesLayout draws a spoke and a label for each angle tick. BuildGridLayout labels
 * value ticks, and ProcessSeries draws one ring per value tick, minor rings first and major rings
 * after. Radius and the per-unit scales are recomputed on each read from ugc(), ugd() and the
 * axes' rfe().
 */
using System.Drawing;

internal class PolarPlotRenderer : ChartRendererBase
{
	internal PolarPlotRenderer(SeriesSource source, ChartModel model, RectangleF bounds, bool flag)
		: base(source.__nd4735e3a265e16eee03f5971(), source.__n4e07408562bedb8b60ce05c1(), model, bounds, flag)
	{
		ugb();
	}

	public override PointF __n4e07408562bedb8b60ce05c1(float first, float second)
	{
		// ufv swaps the roles of the two arguments: when false, second is the angle and first is
		// the radius; when true, it is the other way round.
		return ToPolarPoint(((!ufv) ? second : first), (ufv ? second : first));
	}

	private PointF ToPolarPoint(float angleValue, float radiusValue)
	{
		angleValue -= uft.ulz().rfg();
		radiusValue -= ufu.ulz().rfg();
		// If AngleHelper.ajfc accepts the shifted radius, the point from
		// __n73475cb40a568e8da8a045ce() is returned without building an arc.
		if (AngleHelper.ajfc(radiusValue))
		{
			return __n73475cb40a568e8da8a045ce();
		}
		float num = angleValue * DegreesPerUnit;
		float num2 = radiusValue * RadiusPerUnit;
		PointF pointF = __n73475cb40a568e8da8a045ce();
		// A square of side 2r around that point, which the arc below starts at -90 degrees and
		// sweeps by the scaled angle; amos() gives the returned point.
		RectangleF rectangle = new RectangleF(pointF.X - num2, pointF.Y - num2, num2 * 2f, num2 * 2f);
		ArcSegment obj = new ArcSegment(rectangle, -90.0, num);
		return obj.amos();
	}

	public override PointF CenterPoint()
	{
		return new PointF(ufp + ugc() / 2f, ufr + ugd() / 2f);
	}

	protected override AxisElement BuildSeriesLayout()
	{
		PointF pointF = __n73475cb40a568e8da8a045ce();
		AxisElement obj = new AxisElement();
		// Pairs with ufw.ahae() after the loop, so keep the drawing calls between the two.
		ufw.agzu(obj);
		AxisTick[] array = uft.ulz().rfc();
		for (int i = 0; i < array.Length; i++)
		{
			AxisTick obj2 = array[i];
			// The spoke runs to ufu's rff() radius at each angle tick.
			PointF pointF2 = ToPolarPoint(obj2.wfw(), ufu.ulz().rff());
			__nd4735e3a265e16eee03f5971(pointF, pointF2, ufu.ulq());
			__n4e07408562bedb8b60ce05c1(obj2, false);
		}
		ufw.ahae();
		return obj;
	}

	protected override AxisElement BuildGridLayout()
	{
		AxisElement obj = new AxisElement();
		ufw.agzu(obj);
		for (int i = 0; i < ufu.ulz().rfc().Length; i++)
		{
			// With an interval of 2, ticks 0, 2 and 4 get labels.
			if (i % LabelInterval == 0)
			{
				__n4e07408562bedb8b60ce05c1(ufu.ulz().rfc()[i], true);
			}
		}
		ufw.ahae();
		return obj;
	}

	protected override void DrawDataLabel(AxisTick tick, bool isValueAxis)
	{
		AxisBase obj = ((!isValueAxis) ? uft : ufu);
		// Angle labels sit at their own angle at ufu's rff() radius; value labels sit at their own
		// radius at uft's rff() angle.
		float num = ((!isValueAxis) ? tick.wfw() : uft.ulz().rff());
		float num2 = ((!isValueAxis) ? ufu.ulz().rff() : tick.wfw());
		PointF point = ToPolarPoint(num, num2);
		PointF point2 = point;
		AxisLabel obj2 = tick.wfw(ufw.ahac(), obj.ulv(), obj.ulq(), ufw);
		if (isValueAxis)
		{
			// Value labels go to the left of the point by their width plus umn(), centred
			// vertically.
			point2 = new PointF(point.X - (obj2.amvn().Width + ufu.umn()), point.Y - obj2.amvn().Height / 2f);
		}
		else
		{
			float num3 = (tick.wfw() - uft.ulz().rfg()) * DegreesPerUnit;
			// The angle picks the side: 0 above, (0,180) right, 180 below, (180,360) left. Any
			// other angle, such as exactly 360, leaves the label at the point itself.
			if (num3 == 0f)
			{
				point2 = new PointF(point.X - obj2.amvn().Width / 2f, point.Y - (obj2.amvn().Height + uft.umn()));
			}
			else if (num3 > 0f && num3 < 180f)
			{
				point2 = new PointF(point.X + uft.umn(), point.Y - obj2.amvn().Height / 2f);
			}
			else if (num3 == 180f)
			{
				point2 = new PointF(point.X - obj2.amvn().Width / 2f, point.Y + uft.umn());
			}
			else if (num3 > 180f && num3 < 360f)
			{
				point2 = new PointF(point.X - obj2.amvn().Width - uft.umn(), point.Y - obj2.amvn().Height / 2f);
			}
		}
		obj2.amvm().__nd4735e3a265e16eee03f5971().akvm(point2.X, point2.Y);
		ufw.agzv().ilz(obj2.amvm());
	}

	protected override void Reset()
	{
	}

	protected override void ProcessSeries()
	{
		// Minor rings use rfd() ticks with ulk(), and major rings use rfc() ticks with ulh();
		// majors are drawn second, on top.
		if (ufu.ulk() != null)
		{
			DrawSeries(false);
		}
		if (ufu.ulh() != null)
		{
			DrawSeries(true);
		}
	}

	private void DrawSeries(bool major)
	{
		AxisTick[] array = ((!major) ? ufu.ulz().rfd() : ufu.ulz().rfc());
		SeriesData obj = ((!major) ? ufu.ulk() : ufu.ulh());
		AxisTick[] array2 = array;
		foreach (AxisTick obj2 in array2)
		{
			// Each ring is a polygon with one vertex per angle tick, so few angle ticks give a
			// coarse ring.
			PointF[] array3 = new PointF[uft.ulz().rfc().Length];
			for (int j = 0; j < uft.ulz().rfc().Length; j++)
			{
				AxisTick obj3 = uft.ulz().rfc()[j];
				PointF pointF = __n3d914f9348c9cc0ff8a79716(obj3.wfw(), obj2.wfw());
				array3[j] = pointF;
			}
			__n4e07408562bedb8b60ce05c1(array3, obj, major);
		}
	}

	protected override void ComputeBounds()
	{
		// num is the top margin needed for labels, uml() plus the umn() gap.
		float num = uft.uml() + uft.umn();
		ufr = num;
		AxisTick[] array = uft.ulz().rfc();
		foreach (AxisTick obj in array)
		{
			float num2 = (obj.wfw() - uft.ulz().rfg()) * DegreesPerUnit;
			double num3 = AngleHelper.ajfd(num2);
			AxisLabel obj2 = obj.wfw(ufw.ahac(), uft.ulv(), uft.ulq(), ufw);
			float num4 = obj2.amvn().Width + uft.umn();
			if (num2 == 0f || num2 == 180f)
			{
				// Labels at 0 or 180 degrees are centred on the point, so each side needs half the
				// width, less the radius.
				ufp = System.Math.Max(ufp, num4 / 2f - Radius);
				ufq = System.Math.Max(ufq, num4 / 2f - Radius);
			}
			// This is the label width beyond the horizontal room at that angle: with R 100 at 30
			// degrees, |sin| is 0.5, so a 70-wide label needs 70 - 50 = 20.
			float num5 = num4 - (Radius - (float)System.Math.Abs(System.Math.Sin(num3)) * Radius);
			if (num2 > 0f && num2 < 180f)
			{
				ufq = System.Math.Max(ufq, num5);
			}
			else if (num2 > 180f && num2 < 360f)
			{
				ufp = System.Math.Max(ufp, num5);
			}
			// ufs keeps the largest vertical shortfall, num - (R + cos·R), over all ticks.
			float num6 = num - (Radius + (float)System.Math.Cos(num3) * Radius);
			ufs = System.Math.Max(ufs, num6);
		}
		AdjustMargins();
	}

	private void AdjustMargins()
	{
		if (Radius < 0f)
		{
			// A negative radius clears all four margins before the centring below.
			ufp = (ufq = (ufr = (ufs = 0f)));
		}
		float num = (ufx.Width - Radius * 2f) / 2f;
		float num2 = (ufx.Height - Radius * 2f) / 2f;
		// Slack is applied only when both opposite margins are under it: width 300 with radius 100
		// gives 50, so margins of 20 and 30 both become 50.
		if (ufp < num && ufq < num)
		{
			ufp = num;
			ufq = num;
		}
		if (ufr < num2 && ufs < num2)
		{
			ufr = num2;
			ufs = num2;
		}
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType
	{
		get
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
		}
	}

	internal float Radius
	{
		get
		{
			// The smaller of ugc() and ugd() decides the radius, keeping the circle inside both.
			if (ugc() > ugd())
			{
				return ugd() / 2f;
			}
			return ugc() / 2f;
		}
	}

	private float TickSpacing
	{
		get
		{
			// Radius divided by the gaps between value ticks: radius 100 with 5 ticks gives 25.
			return Radius / (ufu.ulz().rfc().Length - 1);
		}
	}

	private int LabelInterval
	{
		get
		{
			return ChartMath.aims(TickSpacing, ufu.ulv(), ufw);
		}
	}

	private float RadiusPerUnit
	{
		get
		{
			return Radius / ufu.ulz().rfe();
		}
	}

	private float DegreesPerUnit
	{
		get
		{
			// rfe() of 12 gives 30 degrees per unit.
			return 360f / uft.ulz().rfe();
		}
	}
}
