/*
 * Models a cubic Bézier curve by four points and offers evaluation, bounds, splitting, sub-segment
 * extraction and length estimation. PointAt and DerivativeAt evaluate the Bernstein form and its
 * derivative at a parameter t. Split(t) and Segment build new control points from those two
 * results, and Split without t is the t = 0.5 case written out directly. The bounds methods all go
 * through GetRange, which widens the interval between the endpoints on one axis by any interior
 * extrema. Length runs ApproximateLength, which halves the curve through Split again and again
 * until the control polygon and chord nearly agree, counting each step in a shared static counter.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

/// <summary>
/// Fields are public and mutable; Split writes its results straight into the fields of the curves
/// it is given.
/// </summary>
internal class BezierCurve : ArcFactory
{
	public PointF StartPoint;

	public PointF ControlPoint1;

	public PointF ControlPoint2;

	public PointF EndPoint;

	/// <summary>
	/// Shared by all instances and incremented on every EstimateLength call, recursive ones
	/// included; nothing here reads or resets it.
	/// </summary>
	private static int estimateCount;

	public BezierCurve(PointF start, PointF control1, PointF control2, PointF end)
	{
		StartPoint = start;
		ControlPoint1 = control1;
		ControlPoint2 = control2;
		EndPoint = end;
	}

	/// <summary>
	/// All four points are (0,0); EstimateLength creates such empty curves and then fills them
	/// through Split.
	/// </summary>
	public BezierCurve()
	{
		StartPoint = default(PointF);
		ControlPoint1 = default(PointF);
		ControlPoint2 = default(PointF);
		EndPoint = default(PointF);
	}

	public BezierCurve(float startX, float startY, float control1X, float control1Y, float control2X, float control2Y, float endX, float endY)
	{
		StartPoint = new PointF(startX, startY);
		ControlPoint1 = new PointF(control1X, control1Y);
		ControlPoint2 = new PointF(control2X, control2Y);
		EndPoint = new PointF(endX, endY);
	}

	/// <summary>
	/// PointF is a value type, so the new curve shares no state with this one.
	/// </summary>
	public virtual object Clone()
	{
		return new BezierCurve(new PointF(StartPoint.X, StartPoint.Y), new PointF(ControlPoint1.X, ControlPoint1.Y), new PointF(ControlPoint2.X, ControlPoint2.Y), new PointF(EndPoint.X, EndPoint.Y));
	}

	/// <summary>
	/// Swapping start with end and the two controls traces the same shape from the other end, so
	/// PointAt(t) on the result equals PointAt(1 - t) here.
	/// </summary>
	public virtual IScaleProvider Reverse()
	{
		return new BezierCurve(new PointF(EndPoint.X, EndPoint.Y), new PointF(ControlPoint2.X, ControlPoint2.Y), new PointF(ControlPoint1.X, ControlPoint1.Y), new PointF(StartPoint.X, StartPoint.Y));
	}

	/// <summary>
	/// Writes into range[0] and range[1] the minimum and maximum one coordinate takes for t in
	/// [0,1]. It starts from the endpoints, then finds where the derivative a(1-t)^2 + b(1-t)t +
	/// ct^2, expanded as a + (b-2a)t + (a-b+c)t^2, is zero, and evaluates the cubic at any root
	/// strictly inside (0,1). Example: p = 0,1,1,0 gives coefficients 3,-6,0, the linear root t =
	/// 0.5, value 0.75, range [0, 0.75].
	/// </summary>
	private static void GetRange(float p0, float p1, float p2, float p3, float[] range)
	{
		if (p3 > p0)
		{
			range[0] = p0;
			range[1] = p3;
		}
		else
		{
			range[0] = p3;
			range[1] = p0;
		}
		float a = 3f * (p1 - p0);
		float b = 6f * (p2 - p1);
		float c = 3f * (p3 - p2);
		float[] coefficients = new float[3]
		{
			a,
			b - 2f * a,
			c - b + a
		};
		float[] roots = new float[2];
		int count = 0;
		// With no t^2 term the derivative is linear; if it is also constant there are no roots to
		// test.
		if (coefficients[2] == 0f)
		{
			if (coefficients[1] != 0f)
			{
				roots[count++] = -coefficients[0] / coefficients[1];
			}
		}
		else
		{
			float disc = coefficients[1] * coefficients[1] - 4f * coefficients[2] * coefficients[0];
			// A negative discriminant means the derivative never vanishes, so the endpoints
			// already bound the coordinate.
			if (disc >= 0f)
			{
				float sq = (float)Math.Sqrt(disc);
				roots[count++] = (-coefficients[1] + sq) / (2f * coefficients[2]);
				roots[count++] = (-coefficients[1] - sq) / (2f * coefficients[2]);
			}
		}
		for (int index = 0; index < count; index++)
		{
			float t = roots[index];
			if (t > 0f && t < 1f)
			{
				float value = (1f - t) * (1f - t) * (1f - t) * p0 + 3f * t * (1f - t) * (1f - t) * p1 + 3f * t * t * (1f - t) * p2 + t * t * t * p3;
				if (value < range[0])
				{
					range[0] = value;
				}
				else if (value > range[1])
				{
					range[1] = value;
				}
			}
		}
	}

	private static float Distance(PointF from, PointF to)
	{
		float dx = to.X - from.X;
		float dy = to.Y - from.Y;
		return (float)Math.Sqrt(dx * dx + dy * dy);
	}

	/// <summary>
	/// Each single-axis accessor runs GetRange again on its own; Bounds computes both axes with one
	/// GetRange call each.
	/// </summary>
	public virtual float MinX()
	{
		float[] range = new float[2];
		GetRange(StartPoint.X, ControlPoint1.X, ControlPoint2.X, EndPoint.X, range);
		return range[0];
	}

	public virtual float MaxX()
	{
		float[] range = new float[2];
		GetRange(StartPoint.X, ControlPoint1.X, ControlPoint2.X, EndPoint.X, range);
		return range[1];
	}

	public virtual float MinY()
	{
		float[] range = new float[2];
		GetRange(StartPoint.Y, ControlPoint1.Y, ControlPoint2.Y, EndPoint.Y, range);
		return range[0];
	}

	public virtual float MaxY()
	{
		float[] range = new float[2];
		GetRange(StartPoint.Y, ControlPoint1.Y, ControlPoint2.Y, EndPoint.Y, range);
		return range[1];
	}

	/// <summary>
	/// Width and height are the spans from GetRange, so they are never negative and are zero for a
	/// curve flat on that axis.
	/// </summary>
	[SpecialName]
	public virtual RectangleF Bounds()
	{
		float[] rangeX = new float[2];
		GetRange(StartPoint.X, ControlPoint1.X, ControlPoint2.X, EndPoint.X, rangeX);
		float[] rangeY = new float[2];
		GetRange(StartPoint.Y, ControlPoint1.Y, ControlPoint2.Y, EndPoint.Y, rangeY);
		return new RectangleF(rangeX[0], rangeY[0], rangeX[1] - rangeX[0], rangeY[1] - rangeY[0]);
	}

	/// <summary>
	/// First derivative with respect to t; at t = 0 it is 3 times (ControlPoint1 - StartPoint), at
	/// t = 1 it is 3 times (EndPoint - ControlPoint2).
	/// </summary>
	public virtual PointF DerivativeAt(float t)
	{
		float x = 3f * ((ControlPoint1.X - StartPoint.X) * (1f - t) * (1f - t) + 2f * (ControlPoint2.X - ControlPoint1.X) * (1f - t) * t + (EndPoint.X - ControlPoint2.X) * t * t);
		float y = 3f * ((ControlPoint1.Y - StartPoint.Y) * (1f - t) * (1f - t) + 2f * (ControlPoint2.Y - ControlPoint1.Y) * (1f - t) * t + (EndPoint.Y - ControlPoint2.Y) * t * t);
		return new PointF(x, y);
	}

	/// <summary>
	/// t = 0 yields StartPoint and t = 1 yields EndPoint; values outside [0,1] are not clamped and
	/// extrapolate the cubic.
	/// </summary>
	public virtual PointF PointAt(float t)
	{
		float x = (1f - t) * (1f - t) * (1f - t) * StartPoint.X + 3f * (t * (1f - t) * (1f - t) * ControlPoint1.X + t * t * (1f - t) * ControlPoint2.X) + t * t * t * EndPoint.X;
		float y = (1f - t) * (1f - t) * (1f - t) * StartPoint.Y + 3f * (t * (1f - t) * (1f - t) * ControlPoint1.Y + t * t * (1f - t) * ControlPoint2.Y) + t * t * t * EndPoint.Y;
		return new PointF(x, y);
	}

	/// <summary>
	/// Arguments that are not BezierCurve become null through the as cast, and the matching half is
	/// then not produced.
	/// </summary>
	public virtual void Split(IScaleProvider first, IScaleProvider second)
	{
		BezierCurve firstCurve = first as BezierCurve;
		BezierCurve secondCurve = second as BezierCurve;
		Split(firstCurve, secondCurve);
	}

	public virtual void Split(float t, IScaleProvider first, IScaleProvider second)
	{
		BezierCurve firstCurve = first as BezierCurve;
		BezierCurve secondCurve = second as BezierCurve;
		Split(t, firstCurve, secondCurve);
	}

	/// <summary>
	/// Halves the curve at t = 0.5. midX/midY is the curve point there, (P0 + 3P1 + 3P2 + P3)/8,
	/// and tangentX/tangentY equals DerivativeAt(0.5)/6, so the inner controls sit one sixth of the
	/// derivative either side of the midpoint, as Split(t, ...) gives for t = 0.5.
	/// </summary>
	public virtual void Split(BezierCurve first, BezierCurve second)
	{
		if (first == null && second == null)
		{
			return;
		}
		float midX = (StartPoint.X + 3f * (ControlPoint1.X + ControlPoint2.X) + EndPoint.X) * 0.125f;
		float midY = (StartPoint.Y + 3f * (ControlPoint1.Y + ControlPoint2.Y) + EndPoint.Y) * 0.125f;
		float tangentX = (ControlPoint1.X - StartPoint.X + 2f * (ControlPoint2.X - ControlPoint1.X) + (EndPoint.X - ControlPoint2.X)) * 0.125f;
		float tangentY = (ControlPoint1.Y - StartPoint.Y + 2f * (ControlPoint2.Y - ControlPoint1.Y) + (EndPoint.Y - ControlPoint2.Y)) * 0.125f;
		if (first != null)
		{
			first.StartPoint.X = StartPoint.X;
			first.StartPoint.Y = StartPoint.Y;
			first.ControlPoint1.X = (ControlPoint1.X + StartPoint.X) * 0.5f;
			first.ControlPoint1.Y = (ControlPoint1.Y + StartPoint.Y) * 0.5f;
			first.ControlPoint2.X = midX - tangentX;
			first.ControlPoint2.Y = midY - tangentY;
			first.EndPoint.X = midX;
			first.EndPoint.Y = midY;
		}
		if (second != null)
		{
			second.StartPoint.X = midX;
			second.StartPoint.Y = midY;
			second.ControlPoint1.X = midX + tangentX;
			second.ControlPoint1.Y = midY + tangentY;
			second.ControlPoint2.X = (EndPoint.X + ControlPoint2.X) * 0.5f;
			second.ControlPoint2.Y = (EndPoint.Y + ControlPoint2.Y) * 0.5f;
			second.EndPoint.X = EndPoint.X;
			second.EndPoint.Y = EndPoint.Y;
		}
	}

	/// <summary>
	/// Splits at any t: the inner controls lie on the tangent through PointAt(t), offset by t/3 and
	/// (1-t)/3 of the derivative, which rescales it to each half's own 0..1 parameter, while the
	/// outer controls interpolate from StartPoint toward ControlPoint1 and from ControlPoint2
	/// toward EndPoint by t.
	/// </summary>
	public virtual void Split(float t, BezierCurve first, BezierCurve second)
	{
		if (first == null && second == null)
		{
			return;
		}
		// Point and derivative are taken before any target field is written.
		PointF point = PointAt(t);
		PointF derivative = DerivativeAt(t);
		if (first != null)
		{
			first.StartPoint.X = StartPoint.X;
			first.StartPoint.Y = StartPoint.Y;
			first.ControlPoint1.X = StartPoint.X + (ControlPoint1.X - StartPoint.X) * t;
			first.ControlPoint1.Y = StartPoint.Y + (ControlPoint1.Y - StartPoint.Y) * t;
			first.ControlPoint2.X = point.X - derivative.X * t / 3f;
			first.ControlPoint2.Y = point.Y - derivative.Y * t / 3f;
			first.EndPoint.X = point.X;
			first.EndPoint.Y = point.Y;
		}
		if (second != null)
		{
			second.StartPoint.X = point.X;
			second.StartPoint.Y = point.Y;
			second.ControlPoint1.X = point.X + derivative.X * (1f - t) / 3f;
			second.ControlPoint1.Y = point.Y + derivative.Y * (1f - t) / 3f;
			second.ControlPoint2.X = ControlPoint2.X + (EndPoint.X - ControlPoint2.X) * t;
			second.ControlPoint2.Y = ControlPoint2.Y + (EndPoint.Y - ControlPoint2.Y) * t;
			second.EndPoint.X = EndPoint.X;
			second.EndPoint.Y = EndPoint.Y;
		}
	}

	/// <summary>
	/// Endpoints come from PointAt, and each control is offset along the local derivative by
	/// span/3, scaling it to the piece's own parameter. Example: from 0 to 1 returns the same four
	/// points. If to is less than from the span is negative and the result runs backwards.
	/// </summary>
	public virtual IScaleProvider Segment(float from, float to)
	{
		float span = to - from;
		PointF start = PointAt(from);
		PointF startDerivative = DerivativeAt(from);
		PointF control1 = new PointF(start.X + span * startDerivative.X / 3f, start.Y + span * startDerivative.Y / 3f);
		PointF end = PointAt(to);
		PointF endDerivative = DerivativeAt(to);
		PointF control2 = new PointF(end.X - span * endDerivative.X / 3f, end.Y - span * endDerivative.Y / 3f);
		return new BezierCurve(start, control1, control2, end);
	}

	[SpecialName]
	public virtual float Length()
	{
		// Tolerance is relative: 1e-6 of the control-polygon length.
		return ApproximateLength(1E-06f);
	}

	/// <summary>
	/// Turns the relative tolerance into an absolute limit by multiplying it with the control
	/// polygon's total length, then hands on the outer legs so EstimateLength need not recompute
	/// them.
	/// </summary>
	public virtual float ApproximateLength(float tolerance)
	{
		float dx = ControlPoint1.X - StartPoint.X;
		float dy = ControlPoint1.Y - StartPoint.Y;
		float startLeg = (float)Math.Sqrt(dx * dx + dy * dy);
		dx = EndPoint.X - ControlPoint2.X;
		dy = EndPoint.Y - ControlPoint2.Y;
		float endLeg = (float)Math.Sqrt(dx * dx + dy * dy);
		dx = ControlPoint2.X - ControlPoint1.X;
		dy = ControlPoint2.Y - ControlPoint1.Y;
		float middleLeg = (float)Math.Sqrt(dx * dx + dy * dy);
		float limit = tolerance * (startLeg + endLeg + middleLeg);
		return EstimateLength(startLeg, endLeg, limit);
	}

	/// <summary>
	/// Arc length lies between the chord and the control-polygon length; when these differ by less
	/// than limit, or the polygon itself is shorter than limit, their average is returned.
	/// Otherwise the curve is halved and each half estimated with the same absolute limit. Example:
	/// points (0,0),(1,0),(2,0),(3,0) give polygon 3 and chord 3, difference 0, result 3 with no
	/// split.
	/// </summary>
	internal virtual float EstimateLength(float startLeg, float endLeg, float limit)
	{
		estimateCount++;
		float middleX = ControlPoint2.X - ControlPoint1.X;
		float middleY = ControlPoint2.Y - ControlPoint1.Y;
		float middleLeg = (float)Math.Sqrt(middleX * middleX + middleY * middleY);
		float chordX = EndPoint.X - StartPoint.X;
		float chordY = EndPoint.Y - StartPoint.Y;
		float chord = (float)Math.Sqrt(chordX * chordX + chordY * chordY);
		float polygon = startLeg + endLeg + middleLeg;
		if (polygon < limit)
		{
			return (polygon + chord) / 2f;
		}
		float difference = polygon - chord;
		if (difference < limit)
		{
			return (polygon + chord) / 2f;
		}
		// Fresh curves receive the halves, so this curve's own points stay unchanged.
		BezierCurve left = new BezierCurve();
		BezierCurve right = new BezierCurve();
		Split(left, right);
		float leftLength = left.EstimateLength(Distance(left.StartPoint, left.ControlPoint1), Distance(left.ControlPoint2, left.EndPoint), limit);
		float rightLength = right.EstimateLength(Distance(right.StartPoint, right.ControlPoint1), Distance(right.ControlPoint2, right.EndPoint), limit);
		return leftLength + rightLength;
	}
}
