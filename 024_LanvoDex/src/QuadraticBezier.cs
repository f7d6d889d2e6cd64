/*
 * Models a 2D quadratic Bézier segment with public start, control and end points and evaluates it
 * in power-basis form, P(t) = (p0 − 2p1 + p2)t² + 2(p1 − p0)t + p0. Exact per-axis extremes give
 * the bounds, and the derivative drives both sub-range extraction and splitting. Split and SplitAt
 * write into caller-supplied segments rather than returning new ones. Length comes from recursive
 * halving that compares the control-polygon length with the chord until they agree within a
 * tolerance scaled by the curve's size.
 */
using System;
using System.Drawing;

internal class QuadraticBezier : CurveSegment2
{
	public PointF StartPoint;

	public PointF ControlPoint;

	public PointF EndPoint;

	/// <summary>
	/// Static, so it counts ComputeLength calls, recursive ones included, across every instance.
	/// </summary>
	internal static int EvaluationCount;

	public QuadraticBezier()
	{
		StartPoint = new PointF(0f, 0f);
		ControlPoint = new PointF(0f, 0f);
		EndPoint = new PointF(0f, 0f);
	}

	public QuadraticBezier(float startX, float startY, float controlX, float controlY, float endX, float endY)
	{
		StartPoint = new PointF(startX, startY);
		ControlPoint = new PointF(controlX, controlY);
		EndPoint = new PointF(endX, endY);
	}

	public QuadraticBezier(PointF start, PointF control, PointF end)
	{
		StartPoint = start;
		ControlPoint = control;
		EndPoint = end;
	}

	public virtual object Clone()
	{
		return new QuadraticBezier(new PointF(StartPoint.X, StartPoint.Y), new PointF(ControlPoint.X, ControlPoint.Y), new PointF(EndPoint.X, EndPoint.Y));
	}

	/// <summary>
	/// The control point stays and the ends swap, giving the same shape traced in the opposite
	/// direction.
	/// </summary>
	public virtual CurveSegment2 Reverse()
	{
		return new QuadraticBezier(new PointF(EndPoint.X, EndPoint.Y), new PointF(ControlPoint.X, ControlPoint.Y), new PointF(StartPoint.X, StartPoint.Y));
	}

	/// <summary>
	/// Finds the exact min and max of one coordinate over t in [0,1], writing them to range[0] and
	/// range[1].
	/// </summary>
	private static void ComputeRange(float p0, float p1, float p2, float[] range)
	{
		if (p2 > p0)
		{
			range[0] = p0;
			range[1] = p2;
		}
		else
		{
			range[0] = p2;
			range[1] = p0;
		}
		// A zero denominator makes the derivative constant, so the coordinate is monotonic and the
		// endpoints alone bound it.
		float denominator = p0 - 2f * p1 + p2;
		float delta = p1 - p0;
		if (denominator == 0f)
		{
			return;
		}
		// Root of the derivative. For p0=0, p1=2, p2=0: denominator −4, delta 2, t=0.5, value 1,
		// so the range becomes [0,1].
		float t = -delta / denominator;
		if (t <= 0f || t >= 1f)
		{
			return;
		}
		float value = ((p0 - 2f * p1 + p2) * t + 2f * (p1 - p0)) * t + p0;
		// A quadratic has at most one interior extreme, so only one end of the range can move.
		if (value < range[0])
		{
			range[0] = value;
			return;
		}
		if (value > range[1])
		{
			range[1] = value;
		}
	}

	public virtual float GetMinX()
	{
		float[] range = new float[2];
		ComputeRange(StartPoint.X, ControlPoint.X, EndPoint.X, range);
		return range[0];
	}

	public virtual float GetMaxX()
	{
		float[] range = new float[2];
		ComputeRange(StartPoint.X, ControlPoint.X, EndPoint.X, range);
		return range[1];
	}

	public virtual float GetMinY()
	{
		float[] range = new float[2];
		ComputeRange(StartPoint.Y, ControlPoint.Y, EndPoint.Y, range);
		return range[0];
	}

	public virtual float GetMaxY()
	{
		float[] range = new float[2];
		ComputeRange(StartPoint.Y, ControlPoint.Y, EndPoint.Y, range);
		return range[1];
	}

	public virtual RectangleF Bounds
	{
		get
		{
			float[] rangeX = new float[2];
			ComputeRange(StartPoint.X, ControlPoint.X, EndPoint.X, rangeX);
			float[] rangeY = new float[2];
			ComputeRange(StartPoint.Y, ControlPoint.Y, EndPoint.Y, rangeY);
			return new RectangleF(rangeX[0], rangeY[0], rangeX[1] - rangeX[0], rangeY[1] - rangeY[0]);
		}
	}

	/// <summary>
	/// B'(t) = 2(p0 − 2p1 + p2)t + 2(p1 − p0), the derivative of the form used by PointAt.
	/// </summary>
	public virtual PointF GetDerivative(float t)
	{
		float x = 2f * (StartPoint.X - 2f * ControlPoint.X + EndPoint.X) * t + 2f * (ControlPoint.X - StartPoint.X);
		float y = 2f * (StartPoint.Y - 2f * ControlPoint.Y + EndPoint.Y) * t + 2f * (ControlPoint.Y - StartPoint.Y);
		return new PointF(x, y);
	}

	public virtual PointF PointAt(float t)
	{
		float x = ((StartPoint.X - 2f * ControlPoint.X + EndPoint.X) * t + 2f * (ControlPoint.X - StartPoint.X)) * t + StartPoint.X;
		float y = ((StartPoint.Y - 2f * ControlPoint.Y + EndPoint.Y) * t + 2f * (ControlPoint.Y - StartPoint.Y)) * t + StartPoint.Y;
		return new PointF(x, y);
	}

	/// <summary>
	/// Builds the piece for [t0,t1] with its own 0–1 parameter: the ends are P(t0) and P(t1), and
	/// the control point follows the tangent at t0 scaled by half the interval width.
	/// </summary>
	public virtual CurveSegment2 Subdivide(float t0, float t1)
	{
		float num = t1 - t0;
		PointF pointF = PointAt(t0);
		PointF pointF2 = this.GetDerivative(t0);
		PointF pointF3 = new PointF(pointF.X + 0.5f * num * pointF2.X, pointF.Y + 0.5f * num * pointF2.Y);
		PointF pointF4 = PointAt(t1);
		return new QuadraticBezier(pointF, pointF3, pointF4);
	}

	/// <summary>
	/// Splits at t = 0.5. A null output is skipped and both null returns at once.
	/// </summary>
	public virtual void Split(QuadraticBezier first, QuadraticBezier second)
	{
		if (first == null && second == null)
		{
			return;
		}
		// mid is P(0.5) and d is a quarter of B'(0.5), so the new control points are mid ∓ d.
		float midX = (StartPoint.X - 2f * ControlPoint.X + EndPoint.X) * 0.25f + (ControlPoint.X - StartPoint.X) + StartPoint.X;
		float midY = (StartPoint.Y - 2f * ControlPoint.Y + EndPoint.Y) * 0.25f + (ControlPoint.Y - StartPoint.Y) + StartPoint.Y;
		float dx = (StartPoint.X - 2f * ControlPoint.X + EndPoint.X) * 0.25f + (ControlPoint.X - StartPoint.X) * 0.5f;
		float dy = (StartPoint.Y - 2f * ControlPoint.Y + EndPoint.Y) * 0.25f + (ControlPoint.Y - StartPoint.Y) * 0.5f;
		if (first != null)
		{
			first.StartPoint.X = StartPoint.X;
			first.StartPoint.Y = StartPoint.Y;
			first.ControlPoint.X = midX - dx;
			first.ControlPoint.Y = midY - dy;
			first.EndPoint.X = midX;
			first.EndPoint.Y = midY;
		}
		if (second != null)
		{
			second.StartPoint.X = midX;
			second.StartPoint.Y = midY;
			second.ControlPoint.X = midX + dx;
			second.ControlPoint.Y = midY + dy;
			second.EndPoint.X = EndPoint.X;
			second.EndPoint.Y = EndPoint.Y;
		}
	}

	/// <summary>
	/// firstLeg and secondLeg are the control-polygon legs; the arc length lies between the chord
	/// and their sum.
	/// </summary>
	internal virtual float ComputeLength(float firstLeg, float secondLeg, float tolerance)
	{
		EvaluationCount++;
		float dx = EndPoint.X - StartPoint.X;
		float dy = EndPoint.Y - StartPoint.Y;
		float chord = (float)Math.Sqrt(dx * dx + dy * dy);
		float polygon = firstLeg + secondLeg;
		// Once the polygon is tiny or nearly straight, the mean of polygon and chord is taken as
		// the length.
		if (polygon < tolerance)
		{
			return (polygon + chord) * 0.5f;
		}
		float difference = polygon - chord;
		if (difference < tolerance)
		{
			return (polygon + chord) * 0.5f;
		}
		// One scratch segment is reused for both halves; the first half is measured fully before
		// its points are overwritten.
		QuadraticBezier half = new QuadraticBezier();
		// Here (p0 + 2p1 + p2)/4 is P(0.5), and a quarter of the chord equals a quarter of
		// B'(0.5), the same split as Split.
		float midX = (StartPoint.X + 2f * ControlPoint.X + EndPoint.X) * 0.25f;
		float midY = (StartPoint.Y + 2f * ControlPoint.Y + EndPoint.Y) * 0.25f;
		dx = 0.25f * dx;
		dy = 0.25f * dy;
		half.StartPoint.X = StartPoint.X;
		half.StartPoint.Y = StartPoint.Y;
		half.ControlPoint.X = midX - dx;
		half.ControlPoint.Y = midY - dy;
		half.EndPoint.X = midX;
		half.EndPoint.Y = midY;
		float length = half.ComputeLength(Distance(half.StartPoint, half.ControlPoint), Distance(half.ControlPoint, half.EndPoint), tolerance);
		half.StartPoint.X = midX;
		half.StartPoint.Y = midY;
		half.ControlPoint.X = midX + dx;
		half.ControlPoint.Y = midY + dy;
		half.EndPoint.X = EndPoint.X;
		half.EndPoint.Y = EndPoint.Y;
		length += half.ComputeLength(Distance(half.StartPoint, half.ControlPoint), Distance(half.ControlPoint, half.EndPoint), tolerance);
		return length;
	}

	private static float Distance(PointF a, PointF b)
	{
		float x = b.X - a.X;
		float y = b.Y - a.Y;
		return (float)Math.Sqrt(x * x + y * y);
	}

	public virtual float Length
	{
		get
		{
			return this.GetLength(1E-06f);
		}
	}

	public virtual float GetLength(float tolerance)
	{
		float num = ControlPoint.X - StartPoint.X;
		float num2 = ControlPoint.Y - StartPoint.Y;
		float num3 = (float)Math.Sqrt(num * num + num2 * num2);
		num = EndPoint.X - ControlPoint.X;
		num2 = EndPoint.Y - ControlPoint.Y;
		float num4 = (float)Math.Sqrt(num * num + num2 * num2);
		// The absolute tolerance is relative to the polygon: legs 3 and 4 with 1E-06 give 7E-06.
		float num5 = tolerance * (num3 + num4);
		return this.ComputeLength(num3, num4, num5);
	}

	/// <summary>
	/// A segment that is not a QuadraticBezier becomes null through as, and that side is left
	/// unwritten.
	/// </summary>
	public virtual void Split(CurveSegment2 first, CurveSegment2 second)
	{
		QuadraticBezier spr = first as QuadraticBezier;
		QuadraticBezier spr2 = second as QuadraticBezier;
		this.Split(spr, spr2);
	}

	public virtual void SplitAt(float t, CurveSegment2 first, CurveSegment2 second)
	{
		QuadraticBezier spr = first as QuadraticBezier;
		QuadraticBezier spr2 = second as QuadraticBezier;
		this.SplitAt(t, spr, spr2);
	}

	/// <summary>
	/// Splits at any t; at t = 0.5 the control points match Split's.
	/// </summary>
	public virtual void SplitAt(float t, QuadraticBezier first, QuadraticBezier second)
	{
		PointF pointF = PointAt(t);
		PointF pointF2 = this.GetDerivative(t);
		if (first != null)
		{
			first.StartPoint.X = StartPoint.X;
			first.StartPoint.Y = StartPoint.Y;
			// Each half's control point is P(t) moved back or forward along B'(t), scaled by half
			// the parameter span that half covers (t or 1 − t).
			first.ControlPoint.X = pointF.X - pointF2.X * t * 0.5f;
			first.ControlPoint.Y = pointF.Y - pointF2.Y * t * 0.5f;
			first.EndPoint.X = pointF.X;
			first.EndPoint.Y = pointF.Y;
		}
		if (second != null)
		{
			second.StartPoint.X = pointF.X;
			second.StartPoint.Y = pointF.Y;
			second.ControlPoint.X = pointF.X + pointF2.X * (1f - t) * 0.5f;
			second.ControlPoint.Y = pointF.Y + pointF2.Y * (1f - t) * 0.5f;
			second.EndPoint.X = EndPoint.X;
			second.EndPoint.Y = EndPoint.Y;
		}
	}
}
