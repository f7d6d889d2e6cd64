/*
 * Supplies static geometry helpers for curve-based shapes: polynomial root solvers, Bézier
 * evaluation, splitting and degree elevation, and builders that approximate circles and ellipses
 * with cubic Bézier segments. SolveCubicRoots uses SolveQuadratic to find turning points, and
 * SolveQuadratic falls back to SolveLinear when its leading coefficient is zero. Curves travel as
 * flat float arrays of x,y pairs: six values for a quadratic and eight for a cubic. The solvers
 * write into a caller-supplied array and return how many entries they filled, so the array must
 * hold two entries for the quadratic and three for the cubic.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Abstract base that adds static curve math to Shape2; the members shown here keep no instance
/// state.
/// </summary>
internal abstract class ShapeItem2 : Shape2
{
    #region Fields
    /// <summary>
    /// Small constant.
    /// </summary>
    internal const float ZeroTolerance = 3.5527137E-15f;
    /// <summary>
    /// Small constant.
    /// </summary>
    internal const float RelativeTolerance = 1.4210855E-14f;
    private const int MAX_ITERATION_STEPS = 1000;
    /// <summary>
    /// Half square root 2.
    /// </summary>
    private const float SQRT_2_DIV_2 = 0.70710677f;    // Square root 2 divide 2
    /// <summary>
    /// Square root 2 minus 1.
    /// </summary>
    private const float SQRT_2_MINUS_1 = 0.41421357f;   // Square root 2 minus 1
    #endregion

    protected ShapeItem2()
    {
    }

    #region  Methods
    /// <summary>
    /// Finds the roots of a2 * x^2 + a1 * x + a0 = 0.
    /// </summary>
    /// <param name="a2">Quadratic coefficient</param>
    /// <param name="a1">Linear coefficient</param>
    /// <param name="a0">Independent coefficient</param>
    /// <param name="outperam">The roots array to be returned</param>
    /// <returns>The number of roots.</returns>
    public static int SolveQuadratic(float a2, float a1, float a0, float[] outperam)
    {
        // A zero leading coefficient makes the equation linear, so SolveLinear reports at most one
        // root.
        if (a2 == 0)
        {
            return SolveLinear(a1, a0, outperam);
        }
        // U is the discriminant. When it is tiny relative to a1 squared the two roots merge, and
        // the single root -a1/(2*a2) is reported instead of two nearly equal ones.
        float U = a1 * a1 - 4 * a2 * a0;
        if (Math.Abs(U) <= RelativeTolerance * a1 * a1)
        {
            // Double root
            outperam[0] = -a1 / (2 * a2);
            return 1;
        }
        // A negative discriminant means there are no real roots, and outperam is left untouched.
        if (U < 0)
        {
            return 0;
        }
        // Found 2 roots
        U = (float)Math.Sqrt(U);
        // t takes the sign of a1, so a1 and the square root are added and never subtracted, which
        // avoids cancellation. Example a2=1, a1=-3, a0=2: U=1, t=-(-3-1)=4, and the roots are
        // 2*2/4=1 and 4/2=2. The roots are not sorted.
        float t = -(a1 + CopySign(U, a1));
        outperam[0] = 2 * a0 / t;
        outperam[1] = t / (2 * a2);
        return 2;
    }

    /// <summary>
    /// Returns the magnitude of q with the sign of p.
    /// </summary>
    /// <param name="q">Input number.</param>
    /// <param name="p">Indicator number.</param>
    /// <returns></returns>
    public static float CopySign(float q, float p)
    {
        // A zero p counts as positive. Example: CopySign(1, -3) returns -1 and CopySign(-2, 5)
        // returns 2.
        if (p < 0)
        {
            return q < 0 ? q : -q;
        }
        return q > 0 ? q : -q;
    }

    /// <summary>
    /// Finds the roots in [0, 1] of a3 * x^3 + a2 * x^2 + a1 * x + a0 = 0.
    /// </summary>
    /// <param name="a3">Cubic coefficient.</param>
    /// <param name="a2">Quadratic coefficient</param>
    /// <param name="a1">Linear coefficient</param>
    /// <param name="a0">Independent coefficient</param>
    /// <param name="outperam">The roots array to be returned</param>
    /// <returns>The number of roots.</returns>
    public static int SolveCubicRoots(float a3, float a2, float a1, float a0, float[] outperam)
    {
        // The turning points are the roots of the derivative 3*a3*x^2 + 2*a2*x + a1. Between
        // consecutive turning points the cubic is monotonic, so each sign change brackets exactly
        // one root.
        float[] extremes = new float[2];
        int extremeCount = SolveQuadratic(3 * a3, 2 * a2, a1, extremes);
        // The sample points are x=0, any turning points strictly inside (0,1), then x=1, which
        // makes at most four and matches the array sizes.
        float[] values = new float[4];
        float[] positions = new float[4];
        int count = 0;
        values[count] = a0;
        positions[count++] = 0;

        // Sorting the two turning points keeps the positions ascending, so neighbouring samples
        // form adjacent intervals.
        if (extremeCount == 2 && extremes[0] > extremes[1])
        {
            float swap = extremes[0];
            extremes[0] = extremes[1];
            extremes[1] = swap;
        }
        for (int k = 0; k < extremeCount; k++)
        {
            float x = extremes[k];
            if (x > 0 && x < 1)
            {
                values[count] = ((a3 * x + a2) * x + a1) * x + a0;
                positions[count++] = x;
            }
        }
        // At x=1 the polynomial value is simply the sum of the coefficients.
        values[count] = a3 + a2 + a1 + a0;
        positions[count++] = 1;

        int found = 0;
        for (int i = 0; i < count - 1; i++)
        {
            float low = values[i];
            float lowPos = positions[i];
            float high = values[i + 1];
            float highPos = positions[i + 1];

            // If both ends have strictly the same sign, there is no root in this interval. A zero
            // at either end is not skipped here.
            if ((low < 0 && high < 0) || (low > 0 && high > 0))
            {
                continue;
            }
            // After the swap, low is the non-positive end. The update below relies on this: a
            // negative trial value replaces the low end, and any other value replaces the high
            // end.
            if (low > high)
            {
                float swap = low;
                low = high;
                high = swap;
                swap = lowPos;
                lowPos = highPos;
                highPos = swap;
            }
            // If the low end is nearly zero compared with the high end, that endpoint itself is
            // taken as the root.
            if (-low < RelativeTolerance * high)
            {
                outperam[found++] = lowPos;
                continue;
            }
            if (high < -RelativeTolerance * low)
            {
                outperam[found++] = highPos;
                // When the root is this interval's right sample, the next interval starts at the
                // same point, so that interval is skipped to avoid reporting the root twice.
                if (highPos == positions[i + 1])
                {
                    i++;
                }
                continue;
            }

            float limit = RelativeTolerance * (high - low);
            int step = 0;
            for (; step < 20; step++)
            {
                float span = highPos - lowPos;
                float range = high - low;
                // This is a regula falsi step. The fraction |low/range| locates the linearly
                // interpolated zero, then is squeezed into 0.5%..99.5% of the span so x never
                // lands on an endpoint. Example f(x)=x-0.5 (a1=1, a0=-0.5): low=-0.5, high=0.5,
                // x=(0.5*99+0.5)/100=0.5, value 0, so the root is 0.5.
                float x = lowPos + (float)(Math.Abs(low / range) * 99f + 0.5) * span / 100f;
                float value = ((a3 * x + a2) * x + a1) * x + a0;
                if (Math.Abs(value) < limit)
                {
                    outperam[found++] = x;
                    break;
                }
                if (value < 0)
                {
                    lowPos = x;
                    low = value;
                }
                else
                {
                    highPos = x;
                    high = value;
                }
            }
            // If there is no convergence within 20 steps, the midpoint of the remaining bracket is
            // used.
            if (step == 20)
            {
                outperam[found++] = (lowPos + highPos) / 2;
            }
        }
        return found;
    }

    public virtual ShapeGroup Subdivide(float tolerance)
    {
        float[] splits = new float[3];
        int splitCount = 0;
        Array.Sort<float>(splits, 0, splitCount);
        float[] parameters = new float[splitCount + 2];
        int count = 0;
        parameters[count++] = 0;
        // Keeps split values strictly inside (0,1). The loop stops at the first value at or above
        // 1 and skips a repeat of the previously kept value; both rules depend on the preceding
        // sort.
        for (int k = 0; k < splitCount; k++)
        {
            float t = splits[k];
            if (t <= 0)
            {
                continue;
            }
            if (t >= 1)
            {
                break;
            }
            if (parameters[count - 1] == t)
            {
                continue;
            }
            parameters[count++] = t;
        }
        parameters[count++] = 1;
        return null;
    }

    /// <summary>
    /// Finds the root of a1 * x + a0 = 0.
    /// </summary>
    /// <param name="a1">Linear coefficient</param>
    /// <param name="a0">Independent coefficient</param>
    /// <param name="outperam">The roots array to be returned</param>
    /// <returns>The number of roots.</returns>
    public static int SolveLinear(float a1, float a0, float[] outperam)
    {
        // A nonzero slope gives the single root -a0/a1; for example, a1=2 and a0=-4 give 2.
        if (a1 != 0)
        {
            outperam[0] = -a0 / a1;
            return 1;
        }
        // When both coefficients are zero, every x satisfies the equation and 0 is reported as the
        // one root. A zero slope with a nonzero a0 has no root.
        if (a0 == 0)
        {
            outperam[0] = 0;
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Converts a quadratic Bézier curve into a cubic one.
    /// </summary>
    /// <param name="array1"></param>
    /// <returns></returns>
    public static float[] ElevateQuadraticBezier(float[] array1)
    {
        // The input must be exactly three points (x0,y0,x1,y1,x2,y2). Any other length yields an
        // empty array.
        if (array1.Length != 6)
        {
            return new float[0];
        }
        // Degree elevation keeps both end points and places each cubic control point one third of
        // the way from an end toward the quadratic control point. Example: (0,0),(3,3),(6,0) gives
        // controls (2,2) and (4,2).
        return new float[]{  
            // 0: start point x
            array1[0], 
            // 1: start point y
            array1[1], 
            // 2: CP1 x
            0.33333334f * array1[0] + 0.6666667f * array1[2], 
            // 3: CP1 y
            0.33333334f * array1[1] + 0.6666667f * array1[3], 
            // 4: CP2 x
            0.6666667f * array1[2] + 0.33333334f * array1[4], 
            // 5: CP2 y
            0.6666667f * array1[3] + 0.33333334f * array1[5], 
            // 6: end point x
            array1[4], 
            // 7: end point y
            array1[5] };
    }

    /// <summary>
    /// t=0 gives p1 and t=1 gives p2; a t outside [0,1] extrapolates along the line.
    /// </summary>
    internal static PointF LerpPoint(PointF p1, PointF p2, float t)
    {
        return new PointF()
        {
            X = p1.X + (p2.X - p1.X) * t,
            Y = p1.Y + (p2.Y - p1.Y) * t,
        };
    }

    public static PointF EvaluateBezierPoint(PointF p1, PointF p2, PointF p3, PointF p4, float t)
    {
        PointF point = new PointF();
        // This is de Casteljau's construction: three rounds of interpolation at t reduce the four
        // control points to the curve point. For example, t=0 returns p1 and t=1 returns p4.
        PointF p11 = LerpPoint(p1, p2, t);
        PointF p22 = LerpPoint(p2, p3, t);
        PointF p33 = LerpPoint(p3, p4, t);
        PointF p111 = LerpPoint(p11, p22, t);
        PointF p222 = LerpPoint(p22, p33, t);
        point = LerpPoint(p111, p222, t);
        return point;
    }

    public static ArrayList CircleBezierSegments(float radius, float x, float y)
    {
        ArrayList list = new ArrayList();
        // Builds eight 45-degree quadratic arcs, each elevated to a cubic, starting at (x+radius,
        // y) and first moving toward y-radius. Each arc's control point sits where the end
        // tangents meet, offset by radius*tan(22.5°) (0.41421357). The 45-degree points use cos
        // 45° (0.70710677). Every list entry is an eight-float cubic.
        list.Add(ElevateQuadraticBezier(new float[] { x + radius, y, radius + x, -0.41421357f * radius + y, 0.70710677f * radius + x, -0.70710677f * radius + y }));
        list.Add(ElevateQuadraticBezier(new float[] { 0.70710677f * radius + x, -0.70710677f * radius + y, 0.41421357f * radius + x, -radius + y, x, -radius + y }));
        list.Add(ElevateQuadraticBezier(new float[] { x, -radius + y, -0.41421357f * radius + x, -radius + y, -0.70710677f * radius + x, -0.70710677f * radius + y }));
        list.Add(ElevateQuadraticBezier(new float[] { -0.70710677f * radius + x, -0.70710677f * radius + y, -radius + x, -0.41421357f * radius + y, -radius + x, y }));
        list.Add(ElevateQuadraticBezier(new float[] { -radius + x, y, -radius + x, 0.41421357f * radius + y, -0.70710677f * radius + x, 0.70710677f * radius + y }));
        list.Add(ElevateQuadraticBezier(new float[] { -0.70710677f * radius + x, 0.70710677f * radius + y, -0.41421357f * radius + x, radius + y, x, radius + y }));
        list.Add(ElevateQuadraticBezier(new float[] { x, radius + y, 0.41421357f * radius + x, radius + y, 0.70710677f * radius + x, 0.70710677f * radius + y }));
        list.Add(ElevateQuadraticBezier(new float[] { 0.70710677f * radius + x, 0.70710677f * radius + y, radius + x, 0.41421357f * radius + y, radius + x, y }));
        return list;
    }

    /// <summary>
    /// A c outside [0,1] returns 0 instead of a blended value. Both branches equal a + (b - a) * c;
    /// for example, a=10, b=2, c=0.25 gives 2 + 8*0.75 = 8 = 10 - 8*0.25.
    /// </summary>
    internal static float ClampedInterpolate(float a, float b, float c)
    {
        if (c < 0 || c > 1)
        {
            return 0;
        }
        if (a > b)
        {
            return b + (a - b) * (1 - c);
        }
        return a + (b - a) * c;
    }

    /// <summary>
    /// splits a Bézier curve into 2 Bézier curves
    /// </summary>
    /// <returns></returns>
    public static float[] SplitBezierSegment(float[] pathData, float t, bool left)
    {
        // Any input other than an eight-float cubic, or a t outside [0,1], yields eight zeros.
        if (pathData.Length != 8 || t < 0 || t > 1)
        {
            return new float[8];
        }
        float p0x = pathData[0];
        float p0y = pathData[1];
        float p1x = pathData[2];
        float p1y = pathData[3];
        float p2x = pathData[4];
        float p2y = pathData[5];
        float p3x = pathData[6];
        float p3y = pathData[7];
        // Splits the curve at t by de Casteljau's construction. The y lines pass swapped arguments
        // with 1-t, which ClampedInterpolate evaluates to the same blend as the x lines. Example x
        // coordinates 0,2,4,6 at t=0.5: the first level is 1,3,5, the second is 2,4 and the split
        // point is 3, so the left piece has x 0,1,2,3 and the right piece 3,4,5,6.
        float newControlX1 = ClampedInterpolate(p0x, p1x, t);
        float newControlY1 = ClampedInterpolate(p1y, p0y, 1 - t);
        float toControlX = ClampedInterpolate(p1x, p2x, t);
        float toControlY = ClampedInterpolate(p2y, p1y, 1 - t);
        float newAnchorX1 = ClampedInterpolate(newControlX1, toControlX, t);
        float newAnchorY1 = ClampedInterpolate(toControlY, newControlY1, 1 - t);
        float newControlX3 = ClampedInterpolate(p2x, p3x, t);
        float newControlY3 = ClampedInterpolate(p3y, p2y, 1 - t);
        float newControlX2 = ClampedInterpolate(toControlX, newControlX3, t);
        float newControlY2 = ClampedInterpolate(newControlY3, toControlY, 1 - t);
        float splitX = ClampedInterpolate(newAnchorX1, newControlX2, t);
        float splitY = ClampedInterpolate(newControlY2, newAnchorY1, 1 - t);
        //return left of curve
        if (left)
        {
            return new float[] { p0x, p0y, newControlX1, newControlY1, newAnchorX1, newAnchorY1, splitX, splitY };
        }
        return new float[] { splitX, splitY, newControlX2, newControlY2, newControlX3, newControlY3, p3x, p3y };
    }

    public static ArrayList EllipseBezierSegments(float x, float y, float width, float height)
    {
        // x and y are the bounding box's top-left corner, x1,y1 is its centre, and the half sizes
        // serve as the radii.
        float x1 = x + width / 2;
        float y1 = y + height / 2;
        float majorAxis = width / 2;
        float minorAxis = height / 2;
        // 0.5522848 is the usual control-handle ratio that lets one cubic approximate a quarter
        // circle. Scaling it by each radius gives the horizontal and vertical handle lengths.
        float c = 0.5522848f;
        float ox = majorAxis * c; // control point length horizontal

        float oy = minorAxis * c; // Control point length vertical
        float xm = x1 + majorAxis; // x-end point
        float ym = y1 + minorAxis; // y-end point
        ArrayList list = new ArrayList();
        // Builds four quarter arcs: from the left-middle point to y1-minorAxis, then to the
        // right-middle point, then to y1+minorAxis, and back to the left-middle point. Each entry
        // is already an eight-float cubic.
        list.Add(new float[] { x1 - majorAxis, y1, x1 - majorAxis, y1 - oy, x1 - ox, y1 - minorAxis, x1, y1 - minorAxis });
        list.Add(new float[] { x1, y1 - minorAxis, x1 + ox, y1 - minorAxis, xm, y1 - oy, xm, y1 });
        list.Add(new float[] { xm, y1, xm, y1 + oy, x1 + ox, ym, x1, ym });
        list.Add(new float[] { x1, ym, x1 - ox, ym, x1 - majorAxis, y1 + oy, x1 - majorAxis, y1 });
        return list;
    }

    /// <summary>
    /// Rotate PointF in an angle
    /// </summary>
    /// <param name="p1">The PointF to be rotated</param>
    /// <param name="p2">The origin PointF</param>
    /// <param name="angle">The angle</param>
    /// <returns></returns>
    internal static PointF PointAtAngle(PointF p1, PointF p2, float angle)
    {
        // oldangle and a hold the x and y offsets of p1 from p2. Atan2 gives their direction in
        // degrees, and angle, also in degrees, is added to it.
        double oldangle = p1.X - p2.X;
        double a = p1.Y - p2.Y;
        double anglechange = Math.Atan2(a, oldangle) * 180 / Math.PI;
        double length = Math.Sqrt(Math.Pow(System.Convert.ToDouble(p1.X - p2.X), 2) + Math.Pow(System.Convert.ToDouble(p1.Y - p2.Y), 2));
        double pochangx = length * Math.Cos((anglechange+angle)* Math.PI / 180);
        double pochange = length * Math.Sin((anglechange+angle) * Math.PI / 180);
        // The result is the rotated offset relative to p2, because p2 is not added back. Example:
        // p1=(1,0), p2=(0,0) and angle 90 give about (0,1).
        return new PointF((float)pochangx, (float)pochange);
    }
    #endregion
}
