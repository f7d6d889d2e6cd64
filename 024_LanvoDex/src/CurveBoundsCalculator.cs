/// <summary>
/// Computes the axis-aligned bounding rectangle of a cubic Bézier curve. FindExtrema turns each
/// axis's derivative into a quadratic in t, and AddRoots stores the roots lying in 0..1 in the
/// shared roots buffer. GetCurvePoints evaluates the curve at those t values, adds the two
/// endpoints, and GetPointBounds takes the min and max of all of them. GetCurveBounds resets
/// rootCount before this chain, since the buffer is instance state used across the three steps.
/// </summary>
internal class CurveBoundsCalculator
{
    private int rootCount;

    public System.Drawing.RectangleF GetBounds(BezierSegment segment)
    {
        if (segment == null)
        {
            return System.Drawing.RectangleF.Empty;
        }
        BezierSegment2 curve = segment.ToCurve();
        return this.GetCurveBounds(curve.StartPoint(), curve.FirstControl(), curve.SecondControl(), curve.EndPoint());
    }

    public System.Drawing.RectangleF GetCurveBounds(System.Drawing.PointF start, System.Drawing.PointF firstControl, System.Drawing.PointF secondControl, System.Drawing.PointF end)
    {
        // When all four points coincide the curve is a single point, so a zero-size rectangle at
        // that point is returned without root finding.
        if (start == firstControl && start == secondControl && start == end)
        {
            return new System.Drawing.RectangleF(start, System.Drawing.SizeF.Empty);
        }
        // Clears the roots left by a previous call; without this, rootCount would keep growing and
        // overflow the four-slot buffer.
        this.rootCount = 0;
        this.FindExtrema(start, firstControl, secondControl, end);
        System.Collections.ArrayList points = this.GetCurvePoints(start, firstControl, secondControl, end);
        // Example: for (0,0), (0,1), (1,1), (1,0) the y derivative has a = 0, b = -6, c = 3,
        // giving t = 0.5 and y = 0.75; the x roots are 0 and 1, so the bounds span 0..1 by
        // 0..0.75.
        return this.GetPointBounds(points);
    }

    private static double EvaluateCubic(double p0, double p1, double p2, double p3, double t)
    {
        // This is the power-basis form of the cubic in one coordinate: at t = 0 it gives p0, and
        // at t = 1 the terms sum to p3.
        return (p3 - 3d * p2 + 3d * p1 - p0) * System.Math.Pow(t, 3d) + (3d * p2 - 6d * p1 + 3d * p0) * System.Math.Pow(t, 2d) + (3d * p1 - 3d * p0) * t + p0;
    }

    /// <summary>
    /// This and the next two helpers give a, b and c of the derivative a t² + b t + c of that
    /// cubic.
    /// </summary>
    private static double GetQuadraticCoefficient(double p0, double p1, double p2, double p3)
    {
        return 3d * p3 - 9d * p2 + 9d * p1 - 3d * p0;
    }

    private static double GetLinearCoefficient(double p0, double p1, double p2)
    {
        return 6d * p2 - 12d * p1 + 6d * p0;
    }

    private static double GetConstantCoefficient(double p0, double p1)
    {
        return 3d * p1 - 3d * p0;
    }

    private static double GetDiscriminant(double a, double b, double c)
    {
        return System.Math.Pow(b, 2d) - 4d * a * c;
    }

    private static double SolveQuadratic(double a, double b, double c, bool positive)
    {
        double discriminant = GetDiscriminant(a, b, c);
        double negB = -b;
        double root = System.Math.Sqrt(discriminant);
        double sign;
        if (positive)
        {
            sign = 1d;
        }
        else
        {
            sign = -1d;
        }
        // It is only reached with a nonzero a; positive picks the +sqrt root, which is the larger
        // root only when a is positive.
        return (negB + root * sign) / (2d * a);
    }

    private void FindExtrema(System.Drawing.PointF start, System.Drawing.PointF firstControl, System.Drawing.PointF secondControl, System.Drawing.PointF end)
    {
        double ax = GetQuadraticCoefficient((double)start.X, (double)firstControl.X, (double)secondControl.X, (double)end.X);
        double bx = GetLinearCoefficient((double)start.X, (double)firstControl.X, (double)secondControl.X);
        double cx = GetConstantCoefficient((double)start.X, (double)firstControl.X);
        double ay = GetQuadraticCoefficient((double)start.Y, (double)firstControl.Y, (double)secondControl.Y, (double)end.Y);
        double by = GetLinearCoefficient((double)start.Y, (double)firstControl.Y, (double)secondControl.Y);
        double cy = GetConstantCoefficient((double)start.Y, (double)firstControl.Y);
        this.AddRoots(ax, bx, cx);
        this.AddRoots(ay, by, cy);
    }

    private System.Collections.ArrayList GetCurvePoints(System.Drawing.PointF start, System.Drawing.PointF firstControl, System.Drawing.PointF secondControl, System.Drawing.PointF end)
    {
        System.Collections.ArrayList points = new System.Collections.ArrayList();
        points.Add(start);
        points.Add(end);
        for (int index = 0; index < this.rootCount; index++)
        {
            double t = this.roots[index];
            double x = EvaluateCubic((double)start.X, (double)firstControl.X, (double)secondControl.X, (double)end.X, t);
            double y = EvaluateCubic((double)start.Y, (double)firstControl.Y, (double)secondControl.Y, (double)end.Y, t);
            System.Drawing.PointF point = new System.Drawing.PointF((float)x, (float)y);
            points.Add(point);
        }
        return points;
    }

    private System.Drawing.RectangleF GetPointBounds(System.Collections.ArrayList points)
    {
        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;
        // Start and end are always in the list, so min and max come from real points before the
        // rectangle is built.
        foreach (System.Drawing.PointF point in points)
        {
            minX = System.Math.Min(point.X, minX);
            minY = System.Math.Min(point.Y, minY);
            maxX = System.Math.Max(point.X, maxX);
            maxY = System.Math.Max(point.Y, maxY);
        }
        return new System.Drawing.RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    private void AddRoots(double a, double b, double c)
    {
        double discriminant = GetDiscriminant(a, b, c);
        // When a is zero the discriminant is b², which is never negative, so the linear case below
        // still passes this check.
        if (discriminant < 0d)
        {
            return;
        }
        if (a == 0d)
        {
            // A zero a and b make the derivative a constant, which has no isolated zero to record.
            if (b == 0d)
            {
                return;
            }
            this.AddRoot(-c / b);
            return;
        }
        // A repeated root is stored only once.
        if (discriminant == 0d)
        {
            this.AddRoot(SolveQuadratic(a, b, c, true));
            return;
        }
        this.AddRoot(SolveQuadratic(a, b, c, true));
        this.AddRoot(SolveQuadratic(a, b, c, false));
    }

    private void AddRoot(double t)
    {
        // Only parameters inside the curve's range 0..1 are kept. At most two are added per axis,
        // so four slots suffice.
        if (t < 0d)
        {
            return;
        }
        if (1d < t)
        {
            return;
        }
        this.roots[this.rootCount] = t;
        this.rootCount++;
    }

    /// <summary>
    /// Holds the accepted t values; AddRoot fills it and GetCurvePoints reads it up to rootCount.
    /// </summary>
    readonly double[] roots = new double [4];
}
