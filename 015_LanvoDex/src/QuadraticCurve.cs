/*
 * Represents a quadratic Bezier curve by three public, mutable points and gives its geometry in
 * closed form. PointAt and TangentAt expand the curve polynomial; Slice, Split and SplitAt build
 * sub-curves from a point plus a scaled tangent. MinX through Bounds share one helper that
 * compares the endpoints with the single interior extremum. Length recursively halves the curve
 * until its control polygon is close to its chord, and counts each step in a static counter.
 */
using System;
using System.Drawing;

internal class QuadraticCurve : BezierGeometry
{
	public PointF StartPoint;
	public PointF ControlPoint;
	public PointF EndPoint;

	/// <summary>
	/// Incremented on every EstimateLength call, recursive ones included, and shared by all
	/// instances; nothing here resets it.
	/// </summary>
	internal static int EvaluationCount;

	public QuadraticCurve(){}

	public QuadraticCurve(float startX, float startY, float controlX, float controlY, float endX, float endY){
		this.StartPoint = new PointF(startX, startY);
		this.ControlPoint = new PointF(controlX, controlY);
		this.EndPoint = new PointF(endX, endY);
	}
	public QuadraticCurve(PointF start, PointF control, PointF end){
      this.StartPoint = start;
      this.ControlPoint = control;
      this.EndPoint = end;
	}
	public virtual object Clone(){
        return new QuadraticCurve(new PointF(StartPoint.X, StartPoint.Y), new PointF(ControlPoint.X, ControlPoint.Y), new PointF(EndPoint.X, EndPoint.Y));
	}
    public virtual BezierGeometry Reverse()
    {
        // Swapping the endpoints keeps the same shape but runs the parameter backwards, so
        // PointAt(t) here equals the original's PointAt(1 - t).
        return new QuadraticCurve(new PointF(EndPoint.X, EndPoint.Y), new PointF(ControlPoint.X, ControlPoint.Y), new PointF(StartPoint.X, StartPoint.Y));
    }
	///<summary>
	///Fills range with the minimum and maximum of one coordinate of the curve.
	///<param name="A">
	///The coordinate of the start point
	/// </param>
	///<param name="B">
	///The coordinate of the control point
	/// </param>
	///<param name="C">
	///The coordinate of the end point
	/// </param>
	///<param name="range">
	///Receives the minimum at index 0 and the maximum at index 1
	/// </param>
	/// </summary>
	static void GetRootOfFirstDerivative(float A, float B, float C, float[] range){
		if (C > A){
			range[0] = A;
			range[1] = C;
		}
		else{
			range[0] = C;
			range[1] = A;
		}
        // The derivative is 2(ba·t + ab), so it is zero at t = -ab/ba; when ba is 0 the coordinate
        // is linear and the endpoints already bound it.
        float ba = A - 2 * B + C;
        float ab = B - A;
		if (ba == 0){
			return;
		}
        float t = -ab / ba;
		// Only a root strictly inside (0,1) can push the range beyond the endpoints. For A=0, B=2,
		// C=0: ba=-4, ab=2, t=0.5, value=1, so the range becomes [0,1].
		if (t <= 0 || t >= 1){
			return;
		}
        float value = (ba * t + 2 * ab) * t + A;
		// The single extremum lies beyond at most one end, so once it lowers the minimum the
		// maximum check can be skipped.
		if (value < range[0]){
			range[0] = value;
			return;
		}
		if (value > range[1]){
			range[1] = value;
		}
	}

    public virtual float MinX()
    {
        float[] ans;
        float[] __2ans = new float[2];
        ans = __2ans;
        GetRootOfFirstDerivative(StartPoint.X, ControlPoint.X, EndPoint.X, ans);
        return ans[0];
    }

	public virtual float MaxX(){
        float[] ans;
        float[] __4ans=new float[2];
        ans = __4ans;
        GetRootOfFirstDerivative(StartPoint.X, ControlPoint.X, EndPoint.X, ans);
        return ans[1];
	}

	public virtual float MinY(){
        float[] ans;
        float[] __3ans = new float[2];
        ans = __3ans;
        GetRootOfFirstDerivative(StartPoint.Y, ControlPoint.Y, EndPoint.Y, ans);
        return ans[0];
	}

	public virtual float MaxY(){
        float[] ans;
        float[] __5ans = new float[2];
        ans = __5ans;
        GetRootOfFirstDerivative(StartPoint.Y, ControlPoint.Y, EndPoint.Y, ans);
        return ans[1];
	}
    /// <summary>
    /// Each call recomputes both axis ranges; the width and height are max minus min and are zero
    /// for a flat axis.
    /// </summary>
    public virtual RectangleF Bounds{
        get{
            float[] xLimits;
            float[] yLimits;
            float[] __6xLimits = new float[2];
            xLimits = __6xLimits;
            GetRootOfFirstDerivative(StartPoint.X, ControlPoint.X, EndPoint.X, xLimits);
            float[] __7yLimits = new float[2];
            yLimits = __7yLimits;
            GetRootOfFirstDerivative(StartPoint.Y, ControlPoint.Y, EndPoint.Y, yLimits);
            return new RectangleF(xLimits[0], yLimits[0], xLimits[1] - xLimits[0], yLimits[1] - yLimits[0]);
        }
	}
    public virtual PointF TangentAt(float t)
    {
        // Derivative of PointAt's polynomial: 2·(A-2B+C)·t + 2·(B-A) for each axis.
        float dx = 2 * (StartPoint.X - 2 * ControlPoint.X + EndPoint.X) * t + 2 * (ControlPoint.X - StartPoint.X);
        float dy = 2 * (StartPoint.Y - 2 * ControlPoint.Y + EndPoint.Y) * t + 2 * (ControlPoint.Y - StartPoint.Y);
        return new PointF(dx, dy);
    }
	public virtual PointF PointAt(float t){
        float x = ((StartPoint.X - 2 * ControlPoint.X + EndPoint.X) * t + 2 * (ControlPoint.X - StartPoint.X)) * t + StartPoint.X;
		float y = ((StartPoint.Y - 2 * ControlPoint.Y + EndPoint.Y) * t + 2 * (ControlPoint.Y - StartPoint.Y)) * t + StartPoint.Y;
        return new PointF(x, y);
	}
    public virtual BezierGeometry Slice(float t1, float t2){
        float a = t2 - t1;
        PointF ptA = PointAt(t1);
        PointF slopeA = TangentAt(t1);
        // A quadratic sub-curve over [t1,t2] has its control point at the start plus half its
        // length in t times the tangent; t2 less than t1 gives a reversed piece.
        PointF ptB = new PointF(ptA.X + 0.5f * a * slopeA.X, ptA.Y + 0.5f * a * slopeA.Y);
        PointF ptC = PointAt(t2);
        return new QuadraticCurve(ptA, ptB, ptC);
    }

    ///<summary>
    ///Splits the curve in the middle.
	///<param name="left">
	///Receives the first half, may be null
	/// </param>
	///<param name="right">
	///Receives the second half, may be null
	/// </param>
    /// </summary>
    public virtual void Split(QuadraticCurve left, QuadraticCurve right){
		if (left == null && right == null){
			return;
		}
        // These equal PointAt(0.5); dx and dy are a quarter of the tangent there, which is half
        // the sub-curve length times the tangent.
        float midX = (StartPoint.X - 2 * ControlPoint.X + EndPoint.X) * 0.25f + (ControlPoint.X - StartPoint.X) + StartPoint.X;
        float midY = (StartPoint.Y - 2 * ControlPoint.Y + EndPoint.Y) * 0.25f + (ControlPoint.Y - StartPoint.Y) + StartPoint.Y;
        float dx = (StartPoint.X - 2 * ControlPoint.X + EndPoint.X) * 0.25f + (ControlPoint.X - StartPoint.X) * 0.5f;
        float dy = (StartPoint.Y - 2 * ControlPoint.Y + EndPoint.Y) * 0.25f + (ControlPoint.Y - StartPoint.Y) * 0.5f;
		if (left != null){
			left.StartPoint.X = StartPoint.X;
			left.StartPoint.Y = StartPoint.Y;
			left.ControlPoint.X = midX - dx;
			left.ControlPoint.Y = midY - dy;
			left.EndPoint.X = midX;
			left.EndPoint.Y = midY;
		}
		if (right != null){
			right.StartPoint.X = midX;
			right.StartPoint.Y = midY;
			right.ControlPoint.X = midX + dx;
			right.ControlPoint.Y = midY + dy;
			right.EndPoint.X = EndPoint.X;
			right.EndPoint.Y = EndPoint.Y;
		}
	}

    /// <summary>
    /// startLeg plus endLeg is the control polygon length, which is never shorter than the curve,
    /// and the chord is never longer, so their average is the estimate once they are within
    /// tolerance.
    /// </summary>
    internal virtual float EstimateLength(float startLeg, float endLeg, float tolerance) {
        EvaluationCount++;

        float cx = EndPoint.X - StartPoint.X, cy = EndPoint.Y - StartPoint.Y, chord = (float)Math.Sqrt(cx * cx + cy * cy);
        float totalDis = startLeg + endLeg;

        if (totalDis < tolerance)
            return (totalDis + chord) * 0.5f;
        if (!(totalDis - chord > tolerance))
        {
            return (totalDis + chord) * 0.5f;
        }

        // 切成两段
        float cx4 = (StartPoint.X + 2 * ControlPoint.X + EndPoint.X) * 0.25f,
             cy4 = (StartPoint.Y + 2 * ControlPoint.Y + EndPoint.Y) * 0.25f;

        cx = 0.25f * cx;
        cy = 0.25f * cy;
        QuadraticCurve left = new QuadraticCurve(StartPoint, new PointF(cx4 - cx, cy4 - cy), new PointF(cx4, cy4));
        QuadraticCurve right = new QuadraticCurve(new PointF(cx4, cy4), new PointF(cx4 + cx, cy4 + cy), EndPoint);

        // The tolerance is passed down unchanged, so deeper halves must match polygon and chord
        // more tightly relative to their own size.
        return left.EstimateLength(Distance(left.StartPoint, left.ControlPoint), Distance(left.ControlPoint, left.EndPoint), tolerance)
            + right.EstimateLength(Distance(right.StartPoint, right.ControlPoint), Distance(right.ControlPoint, right.EndPoint), tolerance);
	}

    static float Distance(PointF from, PointF to){
        float dx = to.X - from.X, dy = to.Y - from.Y;
        return (float)Math.Sqrt(dx * dx + dy * dy);
    }

    public virtual float Length{
        get{
            // A relative flatness of 1e-6 usually forces deep recursion on curved input; GetLength
            // with a larger value trades accuracy for fewer steps.
            return GetLength(1e-06f);
        }
    }

	public virtual float GetLength(float flatness){
        float cx = ControlPoint.X - StartPoint.X, cy = ControlPoint.Y - StartPoint.Y, AB = (float)Math.Sqrt(cx * cx + cy * cy);
        cx = EndPoint.X - ControlPoint.X; cy = EndPoint.Y - ControlPoint.Y;
        float BC = (float)Math.Sqrt(cx * cx + cy * cy);
        // The tolerance scales with the control polygon length, so the same flatness works for
        // curves of any size; a degenerate curve with all three points equal has a zero tolerance
        // and returns 0 at once.
        float minTotalDis = flatness * (AB + BC);
        return EstimateLength(AB, BC, minTotalDis);
    }
    /// <summary>
    /// A geometry that is not a QuadraticCurve becomes null and is then left untouched by the typed
    /// overload.
    /// </summary>
    public virtual void Split(BezierGeometry left, BezierGeometry right) {
        QuadraticCurve leftCurve = left as QuadraticCurve;
        QuadraticCurve rightCurve = right as QuadraticCurve;
        Split(leftCurve, rightCurve);
    }
    public virtual void SplitAt(float t, BezierGeometry left, BezierGeometry right) {
        QuadraticCurve leftCurve = left as QuadraticCurve;
        QuadraticCurve rightCurve = right as QuadraticCurve;
        SplitAt(t, leftCurve, rightCurve);
    }
    /// <summary>
    /// Unlike the midpoint Split, this writes even when both targets are null; the work is then
    /// just unused.
    /// </summary>
    public virtual void SplitAt(float t, QuadraticCurve left, QuadraticCurve right) {
        PointF point = PointAt(t);
        PointF slope = TangentAt(t);
        if (left != null){
            left.StartPoint.X = StartPoint.X;
            left.StartPoint.Y = StartPoint.Y;
            // The left piece spans t in parameter, so its control point is point minus t/2 times
            // the tangent. For (0,0),(1,2),(2,0) at t=0.5: point (1,1), tangent (2,0), left
            // control (0.5,1).
            left.ControlPoint.X = point.X - slope.X * t * 0.5f;
            left.ControlPoint.Y = point.Y - slope.Y * t * 0.5f;
            left.EndPoint.X = point.X;
            left.EndPoint.Y = point.Y;
        }
        if (right != null){
            right.StartPoint.X = point.X;
            right.StartPoint.Y = point.Y;
            // The right piece spans 1-t, giving control (1.5,1) in the same example.
            right.ControlPoint.X = point.X + slope.X * (1f - t) * 0.5f;
            right.ControlPoint.Y = point.Y + slope.Y * (1f - t) * 0.5f;
            right.EndPoint.X = EndPoint.X;
            right.EndPoint.Y = EndPoint.Y;
        }
    }
}
