/*
 * Represents an elliptical arc by center, size, start angle and sweep, in degrees, and
 * approximates it with cubic Bézier curves. ToCurves cuts the sweep into pieces and hands each one
 * to CreateCurve. CreateCurve converts the angles to radians, maps them to ellipse parameter
 * angles through ToEllipseAngle, and places the ends with PointAtAngle. All geometry is derived on
 * each call from HalfSize and FarCorner, which read the current Center and Size, so setting those
 * properties changes every later result.
 */
using System;
using System.Drawing;

internal class ArcPath : ShapeBase
{
	// Fields
	private const float MaxSegmentAngle = 45f;
	private PointF m_center;
	private SizeF m_size;
	private float m_startAngle;
	private float m_sweepAngle;

	public PointF StartPoint()
	{
		return PointAtAngle((float)MathUtil.ToRadians(StartAngle));
	}

	public PointF EndPoint()
	{
		return PointAtAngle((float)MathUtil.ToRadians(StartAngle + SweepAngle));
	}

	public CubicCurve[] ToCurves()
	{
		float step = MaxSegmentAngle;
		if (SweepAngle < 0f)
		{
			step = -step;
		}

		// Integer division plus one gives the piece count: a sweep of 100 gives 2 + 1 = 3 pieces
		// of 45, 45 and 10 degrees; a sweep of 360 gives 9, capped to 8.
		int count = (int)(SweepAngle / step) + 1;
		count = Math.Min(count, 8);
		CubicCurve[] curves = new CubicCurve[count];
		float angle = StartAngle;
		for (int i = 0; i < count; i++)
		{
			// Each piece takes the full step, or what is left of the sweep if that is smaller,
			// with the step's sign kept so negative sweeps go clockwise.
			float sweep = Math.Sign(step) * Math.Min(Math.Abs(step), Math.Abs(StartAngle + SweepAngle - angle));
			curves[i] = CreateCurve(angle, sweep);
			angle += sweep;
		}
		return curves;
	}

	private CubicCurve CreateCurve(float startAngle, float sweepAngle)
	{
		startAngle = (float)MathUtil.ToRadians(startAngle);
		sweepAngle = (float)MathUtil.ToRadians(sweepAngle);
		float eta1 = ToEllipseAngle(startAngle);
		float eta2 = ToEllipseAngle(startAngle + sweepAngle);
		float delta = eta2 - eta1;
		float halfDelta = delta / 2f;
		// Alpha scales the tangent vectors so the cubic matches the ellipse over the parameter
		// span delta; it grows with the span.
		float alpha = (float)(Math.Sin((double)delta) * (Math.Sqrt(4d + 3d * Math.Pow(Math.Tan((double)halfDelta), 2d)) - 1d) / 3d);

		CubicCurve curve = default(CubicCurve);
		curve.Start = PointAtAngle(startAngle);
		curve.End = PointAtAngle(startAngle + sweepAngle);
		PointF start = curve.Start;
		// The derivative of (w·cos η, −h·sin η) is (−w·sin η, −h·cos η), so Control1 lies alpha
		// along it from Start and Control2 lies alpha back along it from End.
		curve.Control1 = new PointF(start.X - alpha * HalfSize.Width * (float)Math.Sin((double)eta1), start.Y - alpha * HalfSize.Height * (float)Math.Cos((double)eta1));
		PointF end = curve.End;
		curve.Control2 = new PointF(end.X + alpha * HalfSize.Width * (float)Math.Sin((double)eta2), end.Y + alpha * HalfSize.Height * (float)Math.Cos((double)eta2));
		return curve;
	}

	private PointF PointAtAngle(float angle)
	{
		float eta = ToEllipseAngle(angle);
		PointF corner = FarCorner;
		// Y subtracts the sine, so positive angles move toward smaller Y.
		return new PointF(corner.X + HalfSize.Width * (float)Math.Cos((double)eta), FarCorner.Y - HalfSize.Height * (float)Math.Sin((double)eta));
	}

	private float ToEllipseAngle(float angle)
	{
		// Dividing sine by the half-height and cosine by the half-width turns a polar angle into
		// the ellipse's parametric angle; for a circle the angle is unchanged.
		return (float)Math.Atan2(1f / HalfSize.Height * Math.Sin((double)angle), 1f / HalfSize.Width * Math.Cos((double)angle));
	}

	public PointF Center
	{
		get
		{
			return m_center;
		}
		set
		{
			m_center = value;
		}
	}

	public SizeF Size
	{
		get
		{
			return m_size;
		}
		set
		{
			m_size = value;
		}
	}

	public float StartAngle
	{
		get
		{
			return m_startAngle;
		}
		set
		{
			m_startAngle = value;
		}
	}

	public float SweepAngle
	{
		get
		{
			return m_sweepAngle;
		}
		set
		{
			m_sweepAngle = value;
		}
	}

	public SizeF HalfSize
	{
		get
		{
			SizeF size = Size;
			return new SizeF(size.Width / 2f, Size.Height / 2f);
		}
	}

	public PointF FarCorner
	{
		get
		{
			PointF center = Center;
			return new PointF(center.X + HalfSize.Width, Center.Y + HalfSize.Height);
		}
	}

	public override void Accept(IShapeVisitor visitor)
	{
		visitor.Visit(this);
	}
}
