/*
 * Models an elliptical arc from a bounding rectangle, a start angle and a signed sweep, and
 * approximates it with cubic Bézier curves. Angles given to the public methods are passed through
 * AngleMath.ajrh before any trigonometry. BuildSegments cuts the sweep into steps of at most
 * SegmentAngle and hands each to GetBezierArc. GetBezierArc places the curve's end points with
 * GetPoint and its control points along the ellipse tangents. GetPoint and GetPolarAngle use the
 * half-size and centre derived from origin and size.
 */
using System;
using System.Linq;
using System.Drawing;

internal class EllipseArc
{
	private const double SegmentAngle = 45.0;
	private PointF origin;
	private SizeF size;
	private double rotation;
	private double span;
	public EllipseArc()
	{
	}

	/// <summary>
	/// The bounds give both the origin and the size, so the centre is the middle of this rectangle.
	/// </summary>
	public EllipseArc(RectangleF bounds, double rot, double span)
	{
		SetOrigin(bounds.Location);
		SetSize(bounds.Size);
		SetStartAngle(rot);
		SetSweepAngle(span);
	}

	/// <summary>
	/// The default sweep of 360 makes a full ellipse, which BuildSegments splits into eight
	/// 45-degree curves.
	/// </summary>
	public EllipseArc(RectangleF bounds) : this(bounds, 0, 360)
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
		return rotation;
	}

	public void SetStartAngle(double value)
	{
		rotation = value;
	}

	public double GetSweepAngle()
	{
		return span;
	}

	public void SetSweepAngle(double value)
	{
		span = value;
	}

	public SizeF GetHalfSize()
	{
		return new SizeF(GetSize().Width / 2, GetSize().Height / 2);
	}

	public PointF GetCenter()
	{
		return new PointF(GetOrigin().X + GetHalfSize().Width, GetOrigin().Y + GetHalfSize().Height);
	}

	public PointF GetPointAtStart()
	{
		return GetPoint(AngleMath.ajrh(GetStartAngle()));
	}

	public PointF GetPointAtEnd()
	{
		return GetPoint(AngleMath.ajrh(GetStartAngle() + GetSweepAngle()));
	}

	public BezierCurve2[] BuildSegments()
	{
		// The count is rounded up, so a sweep of 100 gives 2 whole segments plus 1 for the
		// 10-degree remainder, which makes 3. A zero sweep gives an empty array.
		int numSegments = (int) (Math.Abs(GetSweepAngle()) / SegmentAngle);
		if (GetSweepAngle() % SegmentAngle != 0)
			numSegments++;

		// No more than eight segments are built.
		numSegments = Math.Min(numSegments, 8);
		BezierCurve2[] result = new BezierCurve2[numSegments];
		double startAngle = GetStartAngle();
		// Math.Sign carries the direction, so a negative sweep steps backwards; it is 0 only when
		// the sweep is 0, and then no steps run.
		double mult = Math.Sign(GetSweepAngle());
		int index = 0;
		while (index < numSegments)
		{
			// The last step is whatever remains, so the 100-degree example gives steps of 45, 45
			// and 10. Once the cap of eight is hit, anything past 360 degrees is dropped.
			double step = Math.Min(SegmentAngle, Math.Abs(GetStartAngle() + GetSweepAngle() - startAngle));
			step *= mult;
			result[index] = GetBezierArc(startAngle, step);
			startAngle += step;
			index++;
		}
		return result;
	}

	BezierCurve2 GetBezierArc(double start, double span)
	{
		start = AngleMath.ajrh(start);
		span = AngleMath.ajrh(span);

		// Both ends become parametric angles, so the sweep and tangents below follow the ellipse
		// parameter rather than the ray angle.
		double startAngle = GetPolarAngle(start);
		double endAngle = GetPolarAngle(start + span);
		double sweep = endAngle - startAngle;
		double t = sweep / 2.0;
		// Tangent length factor for the sweep: at 45 degrees, sin ≈ 0.7071 and tan(22.5°) ≈
		// 0.4142, giving 0.7071 × (√4.5147 − 1) / 3 ≈ 0.265.
		double length = Math.Sin(sweep) *
			(Math.Sqrt(4.0 + 3.0 * Math.Pow(Math.Tan(t), 2.0)) - 1.0) / 3.0;
		BezierCurve2 list;

		list = default(BezierCurve2);
		list.aszv(GetPoint(start));
		list.aszw(GetPoint(start + span));
		PointF lstart = list.aszv();
		// Offsets the start along the tangent (−halfWidth·sin, halfHeight·cos) at the start
		// parameter, scaled by the length factor.
		list.aszx(new PointF((float) (lstart.X - length *
			GetHalfSize().Width * Math.Sin(startAngle)), (float)
			(list.aszv().Y + length * GetHalfSize().Height * Math.Cos(startAngle))));
		PointF lend = list.aszz();
		// Moves back from the point aszz returns, against the tangent at the end parameter.
		list.aszy(new PointF((float) (lend.X + length *
			GetHalfSize().Width * Math.Sin(endAngle)), (float)
			(list.aszz().Y - length * GetHalfSize().Height * Math.Cos(endAngle))));

		return list;
	}

	PointF GetPoint(double angle)
	{
		double polarAngle = GetPolarAngle(angle);

		PointF center = GetCenter();
		return new PointF(
			(float) (center.X + GetHalfSize().Width * Math.Cos(polarAngle)),
			(float) (GetCenter().Y + GetHalfSize().Height * Math.Sin(polarAngle)));
	}

	/// <summary>
	/// The sine is divided by the half-height and the cosine by the half-width. The returned
	/// parameter puts GetPoint's result on the ray from the centre at the given angle. On a circle
	/// it equals the input.
	/// </summary>
	double GetPolarAngle(double angle)
	{
		return Math.Atan2(1.0 / GetHalfSize().Height * Math.Sin(angle),
			1.0 / GetHalfSize().Width * Math.Cos(angle));
	}
}
