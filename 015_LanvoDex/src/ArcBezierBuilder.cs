/*
 * Approximates an elliptical arc with cubic Bézier curves, using the ellipse inscribed in the
 * rectangle given by origin and size, from the start angle through the sweep angle in degrees.
 * BuildBezierSegments splits the sweep into pieces of at most 45 degrees, and CreateSegment gives
 * each piece end points from PointAtAngle and control points along the tangent. EllipseAngle maps
 * every angle to the ellipse's parametric angle, so a point lands where a ray at that angle from
 * the center meets the ellipse.
 */
using System;
using System.Drawing;

internal class ArcBezierBuilder
{
	private const double SegmentAngle = 45.0;

	private PointF origin;

	private SizeF size;

	private double startAngle;

	private double sweepAngle;

	public ArcBezierBuilder()
	{
	}

	public ArcBezierBuilder(RectangleF bounds, double startAngle, double sweepAngle)
	{
		SetOrigin(bounds.Location);
		SetSize(bounds.Size);
		SetStartAngle(startAngle);
		SetSweepAngle(sweepAngle);
	}

	public ArcBezierBuilder(RectangleF bounds)
		: this(bounds, 0.0, 360.0)
	{
	}

	public PointF GetOrigin()
	{
		return origin;
	}

	public void SetOrigin(PointF value)
	{
		origin = value;
	}

	public SizeF GetSize()
	{
		return size;
	}

	public void SetSize(SizeF value)
	{
		size = value;
	}

	public double GetStartAngle()
	{
		return startAngle;
	}

	public void SetStartAngle(double value)
	{
		startAngle = value;
	}

	public double GetSweepAngle()
	{
		return sweepAngle;
	}

	public void SetSweepAngle(double value)
	{
		sweepAngle = value;
	}

	public SizeF HalfSize()
	{
		SizeF fullSize = GetSize();
		return new SizeF(fullSize.Width / 2f, GetSize().Height / 2f);
	}

	/// <summary>
	/// Despite its name, this returns the center of the bounds, which is origin plus half the size.
	/// </summary>
	public PointF FarCorner()
	{
		PointF location = GetOrigin();
		SizeF half = HalfSize();
		return new PointF(location.X + half.Width, GetOrigin().Y + HalfSize().Height);
	}

	public PointF PointAtStartAngle()
	{
		return PointAtAngle(MathUtil.ToRadians(GetStartAngle()));
	}

	public PointF PointAtEndAngle()
	{
		return PointAtAngle(MathUtil.ToRadians(GetStartAngle() + GetSweepAngle()));
	}

	public CubicBezier3[] BuildBezierSegments()
	{
		// The count is the sweep divided into 45-degree pieces, rounded up. For example, 100
		// degrees gives 2 + 1 = 3 pieces of 45, 45 and 10 degrees, and a zero sweep gives an empty
		// array.
		int count = (int)(Math.Abs(GetSweepAngle()) / SegmentAngle);
		if (GetSweepAngle() % SegmentAngle != 0.0)
		{
			count++;
		}
		// Capping at 8 pieces covers at most 360 degrees, so a larger sweep stops after one full
		// turn.
		count = Math.Min(count, 8);
		CubicBezier3[] segments = new CubicBezier3[count];
		double angle = GetStartAngle();
		double direction = Math.Sign(GetSweepAngle());
		for (int i = 0; i < count; i++)
		{
			// Each piece takes 45 degrees or whatever remains before the end angle. Multiplying by
			// direction restores the sign, so a negative sweep runs backwards.
			double sweep = Math.Min(SegmentAngle, Math.Abs(GetStartAngle() + GetSweepAngle() - angle));
			sweep *= direction;
			segments[i] = CreateSegment(angle, sweep);
			angle += sweep;
		}
		return segments;
	}

	private CubicBezier3 CreateSegment(double start, double sweep)
	{
		start = MathUtil.ToRadians(start);
		sweep = MathUtil.ToRadians(sweep);
		double startParameter = EllipseAngle(start);
		double endParameter = EllipseAngle(start + sweep);
		double delta = endParameter - startParameter;
		double halfDelta = delta / 2.0;
		// Scale for the control-point offsets, derived from this piece's parametric span; it is 0
		// when the span is 0.
		double factor = Math.Sin(delta) * (Math.Sqrt(4.0 + 3.0 * Math.Pow(Math.Tan(halfDelta), 2.0)) - 1.0) / 3.0;
		CubicBezier3 result = new CubicBezier3();
		result.Start = PointAtAngle(start);
		result.End = PointAtAngle(start + sweep);
		PointF startPoint = result.Start;
		// Each control point lies on the tangent. Control1 is the start point plus factor times
		// (-a sin t, b cos t) at the start parameter, and Control2 is the end point minus the same
		// term at the end parameter.
		result.Control1 = new PointF((float)((double)startPoint.X - factor * (double)HalfSize().Width * Math.Sin(startParameter)), (float)((double)result.Start.Y + factor * (double)HalfSize().Height * Math.Cos(startParameter)));
		PointF endPoint = result.End;
		result.Control2 = new PointF((float)((double)endPoint.X + factor * (double)HalfSize().Width * Math.Sin(endParameter)), (float)((double)result.End.Y - factor * (double)HalfSize().Height * Math.Cos(endParameter)));
		return result;
	}

	private PointF PointAtAngle(double angle)
	{
		double parameter = EllipseAngle(angle);
		PointF center = FarCorner();
		return new PointF((float)((double)center.X + (double)HalfSize().Width * Math.Cos(parameter)), (float)((double)FarCorner().Y + (double)HalfSize().Height * Math.Sin(parameter)));
	}

	/// <summary>
	/// With a and b as the half width and half height, this returns atan2(sin/b, cos/a), so for a
	/// circle the angle comes back unchanged within atan2's range.
	/// </summary>
	private double EllipseAngle(double angle)
	{
		return Math.Atan2(1.0 / (double)HalfSize().Height * Math.Sin(angle), 1.0 / (double)HalfSize().Width * Math.Cos(angle));
	}
}
