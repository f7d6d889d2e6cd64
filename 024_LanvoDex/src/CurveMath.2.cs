using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Math2D - various 2D math routines
/// </summary>
internal abstract class CurveMath : CurveBase
{
    internal const float TinyEpsilon = 0.00000000000000355271368f;

    internal const float Epsilon = 0.000000000000014210855f;

    private const int MaxSteps = 1000;

    private const float Sin45 = (float)0.7071067812;

    private const float TanQuarterPi2 = (float)0.4142135624;

    /// <summary>
    /// SolveQuadratic
    ///
    /// Find the real roots of a * x^2 + b * x + c = 0.
    ///
    /// Parameters:
    ///   a, b, c - coefficients
    ///   roots - receives the roots
    ///
    /// Returns:
    ///   Number of real roots
    /// </summary>
    public static int SolveQuadratic(float a, float b, float c, float[] roots)
    {
        // With no x^2 term the equation is linear, so the linear solver sets the roots and the
        // count.
        if (a == 0f)
        {
            return SolveLinear(b, c, roots);
        }

        float discriminant = b * b - 4f * a * c;

        // The test is relative to b*b, so a near-zero discriminant counts as one double root
        // rather than two nearly equal roots or none.
        if (Math.Abs(discriminant) <= 1.4210855e-14f * b * b)
        {
            roots[0] = -b / (2f * a);
            return 1;
        }

        if (discriminant < 0f)
        {
            return 0;
        }

        discriminant = (float)Math.Sqrt(discriminant);

        // Adding the discriminant with b's sign means the two terms never cancel each other. The
        // second root comes from c/(a*root1), which keeps precision when one root is tiny.
        // Example: a=1, b=-3, c=2 gives disc=1 and q=4, so the roots are 2*2/4=1 and 4/2=2.
        float q = -(b + CopySign(discriminant, b));

        roots[0] = 2f * c / q;
        roots[1] = q / (2f * a);
        return 2;
    }

    /// <summary>
    /// CopySign
    ///
    /// Return the magnitude of value with the sign of sign.
    /// </summary>
    public static float CopySign(float value, float sign)
    {
        if (sign < 0f)
        {
            return value < 0f ? value : -value;
        }

        return value > 0f ? value : -value;
    }

    /// <summary>
    /// SolveCubic
    ///
    /// Find the roots of the polynomial a x^3 + b x^2 + c x + d within the
    /// interval [0, 1], if there are any.
    ///
    /// Parameters:
    ///   a, b, c, d - coefficients
    ///   roots - receives the variable values (t)
    ///
    /// Returns:
    ///   The number of roots in the array
    /// </summary>
    public static int SolveCubic(float a, float b, float c, float d, float[] roots)
    {
        float[] extrema = new float[2];

        // The roots of the derivative 3a t^2 + 2b t + c split [0,1] into pieces where the cubic is
        // monotone. Each piece with a sign change then holds exactly one root.
        int extremaCount = SolveQuadratic(3f * a, 2f * b, c, extrema);

        float[] values = new float[4];

        float[] positions = new float[4];

        int count = 0;

        values[count] = d;

        positions[count++] = 0f;

        if (extremaCount == 1)
        {
            float t = extrema[0];

            if (t > 0f && t < 1f)
            {
                values[count] = ((a * t + b) * t + c) * t + d;
                positions[count++] = t;
            }
        }
        else if (extremaCount == 2)
        {
            // The extrema must be ascending so that positions stays ordered from 0 to 1.
            if (extrema[0] > extrema[1])
            {
                float swap = extrema[0];
                extrema[0] = extrema[1];
                extrema[1] = swap;
            }

            for (int k = 0; k < 2; k++)
            {
                float t = extrema[k];

                if (t > 0f && t < 1f)
                {
                    values[count] = ((a * t + b) * t + c) * t + d;
                    positions[count++] = t;
                }
            }
        }

        // This is the cubic's value at t=1. With the value d at t=0 added earlier, values holds at
        // most 4 samples, so at most 3 roots are written to roots.
        values[count] = a + b + c + d;

        positions[count++] = 1f;

        int rootCount = 0;

        for (int i = 0; i < count - 1; i++)
        {
            float lowValue = values[i];
            float lowPosition = positions[i];
            float highValue = values[i + 1];
            float highPosition = positions[i + 1];

            if (lowValue < 0f && highValue < 0f)
            {
                continue;
            }

            if (lowValue > 0f && highValue > 0f)
            {
                continue;
            }

            // After this swap lowValue <= 0 <= highValue, so the update step below can keep the
            // negative end as low and the positive end as high.
            if (lowValue > highValue)
            {
                float swap = lowValue;
                lowValue = highValue;
                highValue = swap;

                swap = lowPosition;
                lowPosition = highPosition;
                highPosition = swap;
            }

            // The low end is zero relative to the high end, so that endpoint is taken as the root.
            if (-lowValue < 1.4210855e-14f * highValue)
            {
                roots[rootCount++] = lowPosition;
                // After the swap the low end is this interval's end and the start of the next one.
                if (lowPosition == positions[i + 1])
                {
                    i++;
                }
                continue;
            }

            if (highValue < -1.4210855e-14f * lowValue)
            {
                roots[rootCount++] = highPosition;
                // The high end is the root and is also the start of the next interval. Skipping
                // that interval keeps the same root from being reported twice.
                if (highPosition == positions[i + 1])
                {
                    i++;
                }
                continue;
            }

            float tolerance = 1.4210855e-14f * (highValue - lowValue);

            int step = 0;

            for (; step < 20; step++)
            {
                float span = highPosition - lowPosition;

                float range = highValue - lowValue;

                // This is a false-position guess whose fraction of the span is held to [0.005,
                // 0.995]. The guess therefore stays strictly inside the interval, and either end
                // can move on each step.
                float guess = lowPosition + (float)(Math.Abs(lowValue / range) * 99f + 0.5) * span / 100f;

                float value = ((a * guess + b) * guess + c) * guess + d;

                if (Math.Abs(value) < tolerance)
                {
                    roots[rootCount++] = guess;
                    break;
                }

                // A negative value replaces the low end, which keeps the sign change bracketed.
                if (value < 0f)
                {
                    lowPosition = guess;
                    lowValue = value;
                }
                else
                {
                    highPosition = guess;
                    highValue = value;
                }
            }

            // Twenty steps passed without the tolerance being met, so the midpoint of the final
            // bracket is used.
            if (step == 20)
            {
                roots[rootCount++] = (lowPosition + highPosition) / 2f;
            }
        }

        return rootCount;
    }

    /// <summary>
    /// Virtual functions -
    ///
    /// Derived classes define these functions to act on their own
    /// specific types.
    /// </summary>
    public virtual RootList FindRoots(float value)
    {
        // The base class has no roots to offer and returns null. Derived types override this.
        return null;
    }

    /// <summary>
    /// SolveLinear
    ///
    /// Find the root of a * x + b = 0.
    ///
    /// Parameters:
    ///   a, b - coefficients
    ///   roots - receives the root
    ///
    /// Returns:
    ///   number of roots
    /// </summary>
    public static int SolveLinear(float a, float b, float[] roots)
    {
        if (a != 0f)
        {
            roots[0] = -b / a;
            return 1;
        }

        // When a and b are both zero, every x solves the equation, and 0 is reported as the single
        // root.
        if (b == 0f)
        {
            roots[0] = 0f;
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// ElevateQuadratic
    ///
    /// Given a quadratic bezier curve as 3 points (6 coordinates), return the
    /// control polygon of the equivalent cubic bezier (8 coordinates).
    ///
    /// Parameters:
    ///   points - quadratic bezier point locations
    ///
    /// Returns:
    ///   cubic bezier point locations, or an empty array for bad input
    /// </summary>
    public static float[] ElevateQuadratic(float[] points)
    {
        if (points.Length != 6)
        {
            return new float[0];
        }

        // Raising the degree keeps the end points and puts each cubic control point two thirds of
        // the way toward the quadratic control. Example: (0,0),(3,3),(6,0) becomes
        // (0,0),(2,2),(4,2),(6,0).
        return new float[]{points[0],
                         points[1],
                         0.33333334f * points[0] + 0.6666667f * points[2],
                         0.33333334f * points[1] + 0.6666667f * points[3],
                         0.6666667f * points[2] + 0.33333334f * points[4],
                         0.6666667f * points[3] + 0.33333334f * points[5],
                         points[4],
                         points[5]};
    }

    /// <summary>
    /// LerpPoint
    /// 
    /// Return a point on a line between two points
    ///
    /// Parameters:
    ///   start - initial point in line
    ///   end - end point in line
    ///   t - fraction of the way from start to end
    ///
    /// Returns:
    ///   point in line
    /// </summary>
    internal static System.Drawing.PointF LerpPoint(System.Drawing.PointF start, System.Drawing.PointF end, float t)
    {
        return new PointF
        {
            X = start.X + (end.X - start.X) * t,
            Y = start.Y + (end.Y - start.Y) * t
        };
    }

    /// <summary>
    /// EvaluateCubicBezier
    ///
    /// Get the point located on cubic curve defined by the control points (p0, p1, p2, p3) at
    /// parameter t.
    /// </summary>
    public static System.Drawing.PointF EvaluateCubicBezier(System.Drawing.PointF p0, System.Drawing.PointF p1,
        System.Drawing.PointF p2, System.Drawing.PointF p3, float t)
    {
        PointF point1 = LerpPoint(p0, p1, t);

        PointF point2 = LerpPoint(p1, p2, t);

        PointF point3 = LerpPoint(p2, p3, t);

        PointF point4 = LerpPoint(point1, point2, t);

        PointF point5 = LerpPoint(point2, point3, t);

        PointF endPoint = LerpPoint(point4, point5, t);

        return endPoint;
    }

    /// <summary>
    /// CircleToCurves
    ///
    /// Return a set of eight cubic beziers which approximate a circle, each built from a
    /// quadratic arc covering one eighth of the circle.
    /// </summary>
    public static System.Collections.ArrayList CircleToCurves(float radius, float centerX, float centerY)
    {
        System.Collections.ArrayList dbControlPoints = new ArrayList();

        // Each eighth of the circle is a quadratic. Its control point is where the tangents at the
        // two ends meet, r*tan(pi/8) along the tangent. The arcs start at angle 0 with y
        // decreasing, and each one begins where the previous one ended.
        dbControlPoints.Add(ElevateQuadratic(new float[] { centerX + radius, centerY, radius + centerX, -0.4142135624f * radius + centerY, 0.7071067812f * radius + centerX, -0.7071067812f * radius + centerY }));

        dbControlPoints.Add(ElevateQuadratic(new float[] { 0.7071067812f * radius + centerX, -0.7071067812f * radius + centerY, 0.4142135624f * radius + centerX, -radius + centerY, centerX, -radius + centerY }));

        dbControlPoints.Add(ElevateQuadratic(new float[] { centerX, -radius + centerY, -0.4142135624f * radius + centerX, -radius + centerY, -0.7071067812f * radius + centerX, -0.7071067812f * radius + centerY }));

        dbControlPoints.Add(ElevateQuadratic(new float[] { -0.7071067812f * radius + centerX, -0.7071067812f * radius + centerY, -radius + centerX, -0.4142135624f * radius + centerY, -radius + centerX, centerY }));

        dbControlPoints.Add(ElevateQuadratic(new float[] { -radius + centerX, centerY, -radius + centerX, 0.4142135624f * radius + centerY, -0.7071067812f * radius + centerX, 0.7071067812f * radius + centerY }));

        dbControlPoints.Add(ElevateQuadratic(new float[] { -0.7071067812f * radius + centerX, 0.7071067812f * radius + centerY, -0.4142135624f * radius + centerX, radius + centerY, centerX, radius + centerY }));

        dbControlPoints.Add(ElevateQuadratic(new float[] { centerX, radius + centerY, 0.4142135624f * radius + centerX, radius + centerY, 0.7071067812f * radius + centerX, 0.7071067812f * radius + centerY }));

        dbControlPoints.Add(ElevateQuadratic(new float[] { 0.7071067812f * radius + centerX, 0.7071067812f * radius + centerY, radius + centerX, 0.4142135624f * radius + centerY, radius + centerX, centerY }));

        return dbControlPoints;
    }

    /// <summary>
    /// ClampedLerp
    ///
    /// Interpolate between two values.
    ///
    /// Parameters:
    ///   from - start value
    ///   to - end value
    ///   t - fraction, from 0 to 1
    ///
    /// Returns:
    ///   the interpolated value, or 0 when t is outside [0, 1]
    /// </summary>
    internal static float ClampedLerp(float from, float to, float t)
    {
        // Outside [0, 1] the result is 0, not an extrapolation. SplitCubic checks t first, so it
        // never reaches this case.
        if (t < 0f || t > 1f)
        {
            return 0f;
        }

        if (from > to)
        {
            // This is the same value as from + (to - from) * t, worked from the smaller end.
            return to + (from - to) * (1f - t);
        }

        return from + (to - from) * t;
    }

    /// <summary>
    /// SplitCubic
    ///
    /// Subdivide a cubic bezier given as 4 points (8 coordinates) at parameter t and return
    /// the control points of one of the two pieces.
    ///
    /// Parameters:
    ///   points - control points of the cubic bezier
    ///   t - where to subdivide
    ///   firstHalf - true for the piece before t, false for the piece after it
    /// Returns:
    ///   control points of the chosen piece, or zeros for bad input
    /// </summary>
    public static float[] SplitCubic(float[] points, float t, bool firstHalf)
    {
        // A bad input gives eight zeros, not an empty array.
        if (points.Length != 8 || t < 0f || t > 1f)
        {
            return new float[8];
        }

        float startX = points[0];
        float startY = points[1];
        float control1X = points[2];
        float control1Y = points[3];
        float control2X = points[4];
        float control2Y = points[5];
        float endX = points[6];
        float endY = points[7];

        // These are de Casteljau steps. The first half takes the left edge of the triangle and the
        // second half takes the right edge, and both share the split point.
        float x01 = ClampedLerp(startX, control1X, t);
        // Swapping the arguments and using 1 - t gives the same value as lerping from startY to
        // control1Y by t.
        float y01 = ClampedLerp(control1Y, startY, 1f - t);
        float x12 = ClampedLerp(control1X, control2X, t);
        float y12 = ClampedLerp(control2Y, control1Y, 1f - t);
        float x012 = ClampedLerp(x01, x12, t);
        float y012 = ClampedLerp(y12, y01, 1f - t);
        float x23 = ClampedLerp(control2X, endX, t);
        float y23 = ClampedLerp(endY, control2Y, 1f - t);
        float x123 = ClampedLerp(x12, x23, t);
        float y123 = ClampedLerp(y23, y12, 1f - t);
        float splitX = ClampedLerp(x012, x123, t);
        float splitY = ClampedLerp(y123, y012, 1f - t);

        if (firstHalf)
        {
            return new float[] { startX, startY, x01, y01, x012, y012, splitX, splitY };
        }

        return new float[] { splitX, splitY, x123, y123, x23, y23, endX, endY };
    }

    /// <summary>
    /// EllipseToCurves
    ///
    /// Return a set of four cubic beziers which approximate the ellipse inscribed in the
    /// given rectangle, one per quadrant.
    /// </summary>
    public static System.Collections.ArrayList EllipseToCurves(float x, float y, float width, float height)
    {
        float centerX = x + width / 2f;

        float centerY = y + height / 2f;

        float radiusX = width / 2f;

        float radiusY = height / 2f;

        // A control distance of kappa times the radius makes each quarter-arc cubic close to a
        // true elliptical arc.
        float dbApproxKappa = 0.5522848f;

        float dbXKappa = radiusX * dbApproxKappa;

        float dbYKappa = radiusY * dbApproxKappa;

        float dbXEnd = centerX + radiusX;

        float dbYEnd = centerY + radiusY;

        System.Collections.ArrayList control = new System.Collections.ArrayList();

        // The quarters run left, top, right, bottom in order. Each one starts where the previous
        // one ended, so together they form a closed path.
        control.Add(new float[] { centerX - radiusX, centerY, centerX - radiusX, centerY - dbYKappa, centerX - dbXKappa,
             centerY - radiusY, centerX, centerY - radiusY });

        control.Add(new float[] { centerX, centerY - radiusY, centerX + dbXKappa, centerY - radiusY, dbXEnd, centerY - dbYKappa,
             dbXEnd, centerY });

        control.Add(new float[] { dbXEnd, centerY, dbXEnd, centerY + dbYKappa, centerX + dbXKappa,
             dbYEnd, centerX, dbYEnd });

        control.Add(new float[] { centerX, dbYEnd, centerX - dbXKappa, dbYEnd, centerX - radiusX,
            centerY + dbYKappa, centerX - radiusX, centerY });

        return control;
    }

    /// <summary>
    /// RotatePoint
    ///
    /// Rotate point around center by angle
    ///
    /// Parameters:
    ///   center - center of rotation
    ///   point - point to rotate
    ///   angle - degree of rotation, in degrees
    ///
    /// Returns:
    ///   the rotated offset of point from center
    /// </summary>
    internal static System.Drawing.PointF RotatePoint(System.Drawing.PointF center, System.Drawing.PointF point, float angle)
    {
        double dbX;
        double dbY;

        // Atan2 takes the start angle over the full circle.
        dbX = point.X - center.X;

        dbY = point.Y - center.Y;

        double dbAlpha = Math.Atan2(dbY, dbX) * 180 / Math.PI;

        double dbR = Math.Sqrt(Math.Pow(Convert.ToDouble(center.X - point.X), 2) + Math.Pow(Convert.ToDouble(center.Y - point.Y), 2));

        double dbCX = dbR * Math.Cos((dbAlpha + angle) * Math.PI / 180);

        double dbCY = dbR * Math.Sin((dbAlpha + angle) * Math.PI / 180);

        // The result is an offset from center, not an absolute point. The caller has to add center
        // to place it.
        return new PointF((float)dbCX, (float)dbCY);
    }
}
