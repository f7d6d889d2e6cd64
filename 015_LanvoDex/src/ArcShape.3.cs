internal partial class ArcShape : PathSegment
{
	/// <summary>
	/// Point on the ellipse at the start angle after AngleMath.wqb. EndPoint does the same for
	/// start plus sweep.
	/// </summary>
	public System.Drawing.PointF StartPoint()
	{
		return Point((float)AngleMath.wqb(StartAngle()));
	}

	public System.Drawing.PointF EndPoint()
	{
		return Point((float)AngleMath.wqb(StartAngle() + SweepAngle()));
	}

	/// <summary>
	/// Splits the sweep into pieces of at most 45 and fits one Bezier to each, so every cubic spans
	/// only a short arc. A negative sweep flips the step so the pieces run the same way.
	/// </summary>
	public BezierCurve[] ToBezierCurves()
	{
		float step = 45;

		if (SweepAngle() < 0)
		{
			step = -step;
		}

		// A sweep of 100 gives (int)(100/45)+1 = 3 pieces of 45, 45 and 10, and -100 gives the
		// same with negative pieces. The cap of 8 pieces of 45 limits the covered span to 360.
		int segmentCount = (int)(SweepAngle() / step) + 1;

		segmentCount = System.Math.Min(segmentCount, 8);

		BezierCurve[] segments = new BezierCurve[segmentCount];

		float total = StartAngle();

		for (int n = 0; n < segmentCount; n++)
		{
			// Each piece is the full step, or for the last piece whatever angle is left to reach
			// start plus sweep.
			float sweep = System.Math.Sign(step) * System.Math.Min(System.Math.Abs(step), System.Math.Abs(StartAngle() + SweepAngle() - total));

			segments[n] = Arc(total, sweep);

			total += sweep;
		}

		return segments;
	}

	private BezierCurve Arc(float startAngle, float sweepAngle)
	{
		startAngle = (float)AngleMath.wqb(startAngle);

		sweepAngle = (float)AngleMath.wqb(sweepAngle);

		float a0 = AngularExtent(startAngle);

		float a1 = AngularExtent(startAngle + sweepAngle);

		float angularDistance = a1 - a0;

		float halfAngularDistance = angularDistance / 2;

		// Tangent length factor for fitting one cubic Bezier to an elliptical arc over the
		// parametric span angularDistance.
		float control = (float)(System.Math.Sin(angularDistance) * (System.Math.Sqrt(4 + 3 * System.Math.Pow(System.Math.Tan(halfAngularDistance), 2)) - 1) / 3);

		BezierCurve segment = new BezierCurve();
		segment.xjc(Point(startAngle));
		segment.xjf(Point(startAngle + sweepAngle));

		System.Drawing.PointF temp = segment.xjc();
		// The first control point moves the start by control times the ellipse derivative (-a·sin
		// t, -b·cos t) at a0. The second moves the end back by the same amount at a1.
		segment.xjd(new System.Drawing.PointF(temp.X - control * HalfRadii().Width * (float)System.Math.Sin(a0), segment.xjc().Y - control * HalfRadii().Height * (float)System.Math.Cos(a0)));
		System.Drawing.PointF temp5 = segment.xjf();
		segment.xje(new System.Drawing.PointF(temp5.X + control * HalfRadii().Width * (float)System.Math.Sin(a1), segment.xjf().Y + control * HalfRadii().Height * (float)System.Math.Cos(a1)));
		return segment;
	}

	/// <summary>
	/// FarCorner is Location plus the half radii, which is the centre of the bounding box. Y is
	/// subtracted, so growing angles move up on System.Drawing's Y-down surface.
	/// </summary>
	private System.Drawing.PointF Point(float angle)
	{
		float ea = AngularExtent(angle);

		System.Drawing.PointF c = FarCorner();

		return new System.Drawing.PointF(c.X + HalfRadii().Width * (float)System.Math.Cos(ea), FarCorner().Y - HalfRadii().Height * (float)System.Math.Sin(ea));
	}

	private float AngularExtent(float angle)
	{
		// Turns an angle into the ellipse's parametric angle, atan2(sin/b, cos/a). With equal
		// radii it returns the angle itself, within -pi to pi.
		return (float)System.Math.Atan2(1 / HalfRadii().Height * System.Math.Sin(angle), 1 / HalfRadii().Width * System.Math.Cos(angle));
	}

	public System.Drawing.PointF Location()
	{
		return lqd;
	}

	public void SetLocation(System.Drawing.PointF value)
	{
		lqd = value;
	}

	public System.Drawing.SizeF Size()
	{
		return lqe;
	}

	public void SetSize(System.Drawing.SizeF value)
	{
		lqe = value;
	}

	public float StartAngle()
	{
		return lqf;
	}

	public void SetStartAngle(float value)
	{
		lqf = value;
	}

	public float SweepAngle()
	{
		return lqg;
	}

	public void SetSweepAngle(float value)
	{
		lqg = value;
	}

	public System.Drawing.SizeF HalfRadii()
	{
		System.Drawing.SizeF radius = Size();

		return new System.Drawing.SizeF(radius.Width / 2, Size().Height / 2);
	}

	public System.Drawing.PointF FarCorner()
	{
		System.Drawing.PointF c = Location();

		return new System.Drawing.PointF(c.X + HalfRadii().Width, Location().Y + HalfRadii().Height);
	}

	public override void Accept(ContentVisitor visitor)
	{
		// Double dispatch, so the visitor receives the ArcShape type.
		visitor.__nf5ca38f748a1d6eaf726b8a4(this);
	}
}
