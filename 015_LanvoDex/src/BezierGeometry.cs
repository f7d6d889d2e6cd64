/*
 * Float geometry helpers for Bezier curves: root finders for linear, quadratic and cubic
 * equations, and routines that evaluate, split, degree-elevate and build cubic segments for
 * circles and ellipses. The solvers chain downward, with the cubic solver running the quadratic
 * one on its derivative and the quadratic one falling back to the linear one when its leading term
 * is zero. Curves move as flat float arrays of x,y pairs, six values for a quadratic and eight for
 * a cubic. The circle and ellipse builders return ArrayLists of eight-value arrays, and no state
 * is shared beyond constants.
 */
using System;
using System.Drawing;
using System.Collections;

internal abstract class BezierGeometry : IRunMeasurer
{
    #region Solver
    internal const float Epsilon = 3.552713678800501E-15f;

    /// <summary>
    /// Relative tolerance used by the quadratic solver against b squared and by the cubic solver
    /// against the value span of a bracket.
    /// </summary>
    internal const float RelativeEpsilon = 1.4210854715202004E-14f;

    private const int MAX_SIZE = 1000;

    private const float SQRT_1_2 = 0.7071067811865475f;

    /// <summary>
    /// Together with SQRT_1_2 this places the ends and control points of the eight 45-degree arcs
    /// in CircleBezierSegments, since sqrt(2)-1 is tan(22.5°).
    /// </summary>
    private const float SQRT_2_SUB1 = 0.4142135623730951f;

    /// <summary>
    /// Computes the real roots of an equation of the form A(x)²+B(x)+C = 0
    /// </summary>
    /// <param name="a">x^2 parameter</param>
    /// <param name="b">x^1 parameter</param>
    /// <param name="c">Constant parameter</param>
    /// <param name="t">Result array of roots found</param>
    /// <returns>Number of real solutions. 0 when none exist</returns>
    public static int SolveQuadraticRoots(float a, float b, float c, float[] t)
    {
        float h;

        if (a == 0)
        {
            return SolveLinearRoot(b, c, t);
        }

        h = b * b - 4 * a * c;

        // A discriminant within RelativeEpsilon times b squared counts as zero and gives one
        // double root; when b is zero only an exact zero passes.
        if (Math.Abs(h) <= RelativeEpsilon * b * b)
        {
            t[0] = -b / (2 * a);
            return 1;
        }

        if (h < 0)
        {
            return 0;
        }

        h = (float)Math.Sqrt(h);
        // Adding two terms of the same sign avoids cancellation, and the roots come out unsorted
        // as 2c/q and q/(2a). Example a=1, b=-3, c=2: h=1, q=4, so t[0]=1 and t[1]=2, and t must
        // hold two entries.
        float q = -(b + CopySign(h, b));

        t[0] = 2 * c / q;
        t[1] = q / (2 * a);
        return 2;
    }

    /// <summary>
    /// Returns the magnitude of a with the sign of b, where a zero b counts as positive:
    /// CopySign(-2, 5) is 2 and CopySign(2, -5) is -2.
    /// </summary>
    public static float CopySign(float a, float b)
    {
        if (b >= 0)
        {
            if (a > 0)
            {
                return a;
            }
            else
            {
                return -a;
            }
        }
        else
        {
            if (a < 0)
            {
                return a;
            }
            else
            {
                return -a;
            }
        }
    }

    /// <summary>
    /// Finds roots in [0,1] of a·t³+b·t²+c·t+d and writes them to t, which needs room for three, in
    /// interval order; returns the count.
    /// </summary>
    public static int SolveCubicRoots(float a, float b, float c, float d, float[] t)
    {
        float[] extrema = new float[2];
        // The derivative 3a·t²+2b·t+c vanishes at the critical points, so the cubic is monotone
        // between consecutive samples and each interval holds at most one root.
        int extremaCount = SolveQuadraticRoots(3f * a, 2f * b, c, extrema);

        float[] values = new float[4];
        float[] parameters = new float[4];
        int count = 0;

        values[count] = d;
        parameters[count++] = 0f;

        if (extremaCount == 1)
        {
            float f = extrema[0];
            if (f > 0f && f < 1f)
            {
                values[count] = ((a * f + b) * f + c) * f + d;
                parameters[count++] = f;
            }
        }
        else if (extremaCount == 2)
        {
            // Sorting keeps the samples in increasing t, and only critical points strictly inside
            // (0,1) are kept.
            if (extrema[0] > extrema[1])
            {
                float swap = extrema[0];
                extrema[0] = extrema[1];
                extrema[1] = swap;
            }

            for (int k = 0; k < 2; k++)
            {
                float f = extrema[k];
                if (f > 0f && f < 1f)
                {
                    values[count] = ((a * f + b) * f + c) * f + d;
                    parameters[count++] = f;
                }
            }
        }

        values[count] = a + b + c + d;
        parameters[count++] = 1f;

        int found = 0;

        for (int i = 0; i < count - 1; i++)
        {
            float v0 = values[i];
            float t0 = parameters[i];
            float v1 = values[i + 1];
            float t1 = parameters[i + 1];

            if ((v0 < 0f && v1 < 0f) || (v0 > 0f && v1 > 0f))
            {
                continue;
            }

            // After this swap v0 is the non-positive end and v1 the non-negative one, with t0 and
            // t1 following them.
            if (v0 > v1)
            {
                float swap = v0;
                v0 = v1;
                v1 = swap;
                swap = t0;
                t0 = t1;
                t1 = swap;
            }

            // A negligible v0 makes t0 the root. If t0 is also where the next interval starts,
            // that interval is skipped so the root is not reported twice.
            if (-v0 < RelativeEpsilon * v1)
            {
                t[found++] = t0;
                if (t0 == parameters[i + 1])
                {
                    i++;
                }
                continue;
            }

            if (v1 < -RelativeEpsilon * v0)
            {
                t[found++] = t1;
                if (t1 == parameters[i + 1])
                {
                    i++;
                }
                continue;
            }

            float tolerance = RelativeEpsilon * (v1 - v0);
            int step = 0;

            // False position for up to 20 steps, with the zero fraction |v0|/(v1-v0) squeezed into
            // 0.5%..99.5% of the bracket so p stays strictly inside. Example: v0=-1 and v1=3 on
            // [0,1] give p=(0.25·99+0.5)/100=0.2525.
            for (; step < 20; step++)
            {
                float span = t1 - t0;
                float range = v1 - v0;
                float p = t0 + (float)(Math.Abs(v0 / range) * 99f + 0.5) * span / 100f;
                float v = ((a * p + b) * p + c) * p + d;

                if (Math.Abs(v) < tolerance)
                {
                    t[found++] = p;
                    break;
                }

                if (v < 0f)
                {
                    t0 = p;
                    v0 = v;
                }
                else
                {
                    t1 = p;
                    v1 = v;
                }
            }

            // No residual fell below tolerance, so the midpoint of the final bracket is reported.
            if (step == 20)
            {
                t[found++] = (t0 + t1) / 2f;
            }
        }

        return found;
    }


    public virtual ArrayPair __n5feceb66ffc86f38d952786c(float carry)
    {
        float[] temp = new float[3];
        float[] fractions = temp;

        int length = 0;

        System.Array.Sort(fractions, 0, length);

        float[] fracs = new float[length + 2];
        int num = 0;

        fracs[num++] = 0;

        for (int i = 0; i < length; i++)
        {
            float f = fractions[i];

            if (f <= 0d)
            {
                continue;
            }

            if (f >= 1d)
            {
                break;
            }

            if (fracs[num - 1] == f)
            {
                continue;
            }

            fracs[num++] = f;
        }

        fracs[num++] = 1;

        return null;
    }
    #endregion

    /// <summary>
    /// When both a and b are zero every x fits, and 0 is written as one representative root; a zero
    /// a alone gives none.
    /// </summary>
    public static int SolveLinearRoot(float a, float b, float[] t)
    {
        if (a == 0)
        {
            if (b == 0)
            {
                t[0] = 0;
                return 1;
            }
            else
            {
                return 0;
            }
        }

        t[0] = -b / a;
        return 1;
    }

    /// <summary>
    /// The inner cubic points are P0/3+2P1/3 and 2P1/3+P2/3 with the endpoints kept, so the same
    /// curve is traced. Any length other than six returns an empty array.
    /// </summary>
    public static float[] ElevateQuadraticToCubic(float[] p)
    {
        if (p.Length != 6)
        {
            return new float[0];
        }

        return new float[] { p[0], p[1], 0.33333334f * p[0] + 0.6666667f * p[2], 0.33333334f * p[1] + 0.6666667f * p[3], 0.6666667f * p[2] + 0.33333334f * p[4], 0.6666667f * p[3] + 0.33333334f * p[5], p[4], p[5] };
    }

    internal static PointF LerpPoint(PointF point, PointF point2, float t)
    {
        float p1x = point.X;
        float p1y = point.Y;
        float p2x = point2.X;
        float p2y = point2.Y;
        return new PointF(p1x + (p2x - p1x) * t, p1y + (p2y - p1y) * t);
    }

    /// <summary>
    /// De Casteljau: three rounds of interpolation at t reduce the four points to the curve point.
    /// </summary>
    public static PointF EvaluateCubicBezier(PointF p0, PointF p1, PointF p2, PointF p3, float t)
    {
        PointF result = new PointF();

        PointF p01 = LerpPoint(p0, p1, t);
        PointF p12 = LerpPoint(p1, p2, t);
        PointF p23 = LerpPoint(p2, p3, t);

        PointF p012 = LerpPoint(p01, p12, t);
        PointF p123 = LerpPoint(p12, p23, t);

        result = LerpPoint(p012, p123, t);

        return result;
    }

    /// <summary>
    /// Eight 45-degree arcs start at (centerX+radius, centerY) and pass through (centerX,
    /// centerY-radius), then the left and bottom. Each is a quadratic whose control point lies
    /// where the end tangents meet, for example (centerX+radius, centerY-0.414·radius) first, then
    /// elevated to cubic.
    /// </summary>
    public static ArrayList CircleBezierSegments(float radius, float centerX, float centerY)
    {
        ArrayList segments = new ArrayList();
        segments.Add(ElevateQuadraticToCubic(new float[] { centerX + radius, centerY, radius + centerX, -SQRT_2_SUB1 * radius + centerY, SQRT_1_2 * radius + centerX, -SQRT_1_2 * radius + centerY }));
        segments.Add(ElevateQuadraticToCubic(new float[] { SQRT_1_2 * radius + centerX, -SQRT_1_2 * radius + centerY, SQRT_2_SUB1 * radius + centerX, -radius + centerY, centerX, -radius + centerY }));
        segments.Add(ElevateQuadraticToCubic(new float[] { centerX, -radius + centerY, -SQRT_2_SUB1 * radius + centerX, -radius + centerY, -SQRT_1_2 * radius + centerX, -SQRT_1_2 * radius + centerY }));
        segments.Add(ElevateQuadraticToCubic(new float[] { -SQRT_1_2 * radius + centerX, -SQRT_1_2 * radius + centerY, -radius + centerX, -SQRT_2_SUB1 * radius + centerY, -radius + centerX, centerY }));
        segments.Add(ElevateQuadraticToCubic(new float[] { -radius + centerX, centerY, -radius + centerX, SQRT_2_SUB1 * radius + centerY, -SQRT_1_2 * radius + centerX, SQRT_1_2 * radius + centerY }));
        segments.Add(ElevateQuadraticToCubic(new float[] { -SQRT_1_2 * radius + centerX, SQRT_1_2 * radius + centerY, -SQRT_2_SUB1 * radius + centerX, radius + centerY, centerX, radius + centerY }));
        segments.Add(ElevateQuadraticToCubic(new float[] { centerX, radius + centerY, SQRT_2_SUB1 * radius + centerX, radius + centerY, SQRT_1_2 * radius + centerX, SQRT_1_2 * radius + centerY }));
        segments.Add(ElevateQuadraticToCubic(new float[] { SQRT_1_2 * radius + centerX, SQRT_1_2 * radius + centerY, radius + centerX, SQRT_2_SUB1 * radius + centerY, radius + centerX, centerY }));
        return segments;
    }

    /// <summary>
    /// Both branches give a at k=0 and b at k=1. A k outside [0,1] returns 0 rather than an
    /// endpoint.
    /// </summary>
    internal static float ClampedLerp(float a, float b, float k)
    {
        if (k < 0f)
        {
            return 0f;
        }

        if (k > 1f)
        {
            return 0f;
        }

        if (a > b)
        {
            return b + (a - b) * (1f - k);
        }
        else
        {
            return a + (b - a) * k;
        }
    }

    /// <summary>
    /// De Casteljau split at t that returns the piece over [0,t] or over [t,1]; a wrong length or t
    /// outside [0,1] gives eight zeros.
    /// </summary>
    public static float[] SplitCubicAt(float[] p, float t, bool firstHalf)
    {
        if (p.Length != 8)
        {
            return new float[8];
        }

        if (t < 0f || t > 1f)
        {
            return new float[8];
        }

        float x0 = p[0];
        float y0 = p[1];
        float x1 = p[2];
        float y1 = p[3];
        float x2 = p[4];
        float y2 = p[5];
        float x3 = p[6];
        float y3 = p[7];
        float x01 = ClampedLerp(x0, x1, t);
        // The y lerps pass reversed endpoints with 1-t, which is the same point: y1+(y0-y1)(1-t)
        // equals y0+(y1-y0)t.
        float y01 = ClampedLerp(y1, y0, 1 - t);
        float x12 = ClampedLerp(x1, x2, t);
        float y12 = ClampedLerp(y2, y1, 1 - t);
        float x012 = ClampedLerp(x01, x12, t);
        float y012 = ClampedLerp(y12, y01, 1 - t);
        float x23 = ClampedLerp(x2, x3, t);
        float y23 = ClampedLerp(y3, y2, 1 - t);
        float x123 = ClampedLerp(x12, x23, t);
        float y123 = ClampedLerp(y23, y12, 1 - t);
        float x0123 = ClampedLerp(x012, x123, t);
        float y0123 = ClampedLerp(y123, y012, 1 - t);

        if (firstHalf)
        {
            return new float[] { x0, y0, x01, y01, x012, y012, x0123, y0123 };
        }
        else
        {
            return new float[] { x0123, y0123, x123, y123, x23, y23, x3, y3 };
        }
    }

    public static ArrayList EllipseBezierSegments(float x, float y, float width, float height)
    {
        // centerBy holds the horizontal centre and centerBx the vertical one; sizeBang and sizeBa
        // are the two radii.
        float centerBy = x + width / 2;
        float centerBx = y + height / 2;
        float sizeBang = width / 2;
        float sizeBa = height / 2;
        float ITA = 0.5522848f; // 4/3 * (sqrt(2) - 1), cubic bezier approximation of a quarter arc

        // Control offsets are scaled per axis, so a width of 100 gives a horizontal offset of
        // about 27.61. The four arcs run from the left middle through the top, right and bottom.
        float iKP = sizeBang * ITA;
        float iPa = sizeBa * ITA;
        float right = centerBy + sizeBang;
        float bottom = centerBx + sizeBa;

        ArrayList arrayListA = new ArrayList();
        arrayListA.Add(new float[]{centerBy - sizeBang, centerBx, centerBy - sizeBang, centerBx - iPa, centerBy - iKP, centerBx - sizeBa, centerBy, centerBx - sizeBa});
        arrayListA.Add(new float[]{centerBy, centerBx - sizeBa, centerBy + iKP, centerBx - sizeBa, right, centerBx - iPa, right, centerBx});
        arrayListA.Add(new float[]{right, centerBx, right, centerBx + iPa, centerBy + iKP, bottom, centerBy, bottom});
        arrayListA.Add(new float[]{centerBy, bottom, centerBy - iKP, bottom, centerBy - sizeBang, centerBx + iPa, centerBy - sizeBang, centerBx});

        return arrayListA;
    }

    /// <summary>
    /// The result is relative to origin and not translated back. The start angle is taken with
    /// Atan2 over the full circle.
    /// </summary>
    internal static PointF RotatePoint(PointF point, PointF origin, float angle)
    {
        // The offset becomes a polar angle in degrees, the rotation in degrees is added, and it is
        // converted back: (1,0) about (0,0) turned by 90 gives about (0,1).
        double dx = point.X - origin.X;
        double dy = point.Y - origin.Y;
        double current = Math.Atan2(dy, dx) * 180d / Math.PI;
        double distance = Math.Sqrt(Math.Pow(Convert.ToDouble(point.X - origin.X), 2d) + Math.Pow(Convert.ToDouble(point.Y - origin.Y), 2d));
        double rotatedX = distance * Math.Cos((current + angle) * Math.PI / 180d);
        double rotatedY = distance * Math.Sin((current + angle) * Math.PI / 180d);
        return new PointF((float)rotatedX, (float)rotatedY);
    }
}
