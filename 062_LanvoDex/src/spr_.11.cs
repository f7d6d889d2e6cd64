/*
 * Computes the tight axis-aligned bounding rectangle of a cubic Bézier, rather than the box of its
 * control points. FindExtrema writes the in-range roots of each coordinate's derivative into the
 * roots buffer. CollectPoints evaluates the curve at those t values and adds the two endpoints,
 * and BoundsOf takes the minimum and maximum of all of them. The buffer and rootCount are instance
 * state that BoundsOfPoints resets, so FindExtrema must run before CollectPoints within one call.
 */
using System;
using System.Collections;
using System.Drawing;

internal class sprᾣ
{
    /// <summary>
    /// Each axis has at most two derivative roots, so four slots hold every kept root for one
    /// curve.
    /// </summary>
    readonly double[] roots = new double[4];
    private int rootCount = 0;

    /// <summary>
    /// A null segment yields RectangleF.Empty.
    /// </summary>
    public RectangleF GetBounds(sprᴔ segment)
    {
        if (segment == null)
        {
            return RectangleF.Empty;
        }
        
        CubicBezier curve = segment.Quad;
        return BoundsOfPoints(curve.StartPoint, curve.FirstControl, curve.SecondControl, curve.EndPoint);
    }

    public RectangleF BoundsOfPoints(PointF start, PointF firstControl, PointF secondControl, PointF end)
    {
        ArrayList points;
        
        // A curve collapsed to one point gets a zero-size rectangle at that point, and the root
        // search is skipped.
        if (start == firstControl && start == secondControl && start == end)
        {
            return new RectangleF(start, SizeF.Empty);
        }
        
		// Clears roots from a previous call; without this step, stale extrema would widen the box
		// and later calls would run past the four slots.
		rootCount = 0;
        FindExtrema(start, firstControl, secondControl, end);
        points = CollectPoints(start, firstControl, secondControl, end);
        return BoundsOf(points);
    }

    /// <summary>
    /// This is the Bézier in power form. For 0, 1, 1, 0 at t = 0.5 it gives 0 − 0.75 + 1.5 + 0 =
    /// 0.75, which matches the Bernstein form 0.375 + 0.375.
    /// </summary>
    private static double EvaluateCubic(double p0, double p1, double p2, double p3, double t)
    {
        return (p3 - 3.0 * p2 + 3.0 * p1 - p0) * Math.Pow(t, 3.0) + (3.0 * p2 - 6.0 * p1 + 3.0 * p0) * Math.Pow(t, 2.0) + (3.0 * p1 - 3.0 * p0) * t + p0;
    }

    /// <summary>
    /// Together with the next two helpers, this gives the derivative of EvaluateCubic as a·t² + b·t
    /// + c, whose zeros are where that coordinate turns around.
    /// </summary>
    private static double DerivativeSquareCoefficient(double p0, double p1, double p2, double p3)
    {
        return 3.0 * p3 - 9.0 * p2 + 9.0 * p1 - 3.0 * p0;
    }

    private static double DerivativeLinearCoefficient(double p0, double p1, double p2)
    {
        return 6.0 * p2 - 12.0 * p1 + 6.0 * p0;
    }

    private static double DerivativeConstant(double p0, double p1)
    {
        return 3.0 * p1 - 3.0 * p0;
    }

    private static double Discriminant(double a, double b, double c)
    {
        return Math.Pow(b, 2.0) - 4.0 * a * c;
    }

    /// <summary>
    /// This is the quadratic formula with the chosen sign of the square root. Callers reach it only
    /// with a nonzero and a non-negative discriminant.
    /// </summary>
    private static double SolveQuadratic(double a, double b, double c, bool positive)
    {
        double discriminant = Discriminant(a, b, c);
        double negatedB = 0.0f - b;
        double root = Math.Sqrt(discriminant);
        double sign;
        
        if (positive)
        {
            sign = 1.0f;
        }
        else
        {
            sign = -1.0f;
        }
        
        return (negatedB + root * sign) / (2.0 * a);
    }

    /// <summary>
    /// For x coordinates 0, 1, 1, 0, this gives a = 0, b = −6 and c = 3, so the linear branch finds
    /// t = 0.5, where x peaks at 0.75.
    /// </summary>
    private void FindExtrema(PointF start, PointF firstControl, PointF secondControl, PointF end)
    {
        double ax = DerivativeSquareCoefficient(start.X, firstControl.X, secondControl.X, end.X);
        double bx = DerivativeLinearCoefficient(start.X, firstControl.X, secondControl.X);
        double cx = DerivativeConstant(start.X, firstControl.X);
        double ay = DerivativeSquareCoefficient(start.Y, firstControl.Y, secondControl.Y, end.Y);
        double by = DerivativeLinearCoefficient(start.Y, firstControl.Y, secondControl.Y);
        double cy = DerivativeConstant(start.Y, firstControl.Y);
        AddQuadraticRoots(ax, bx, cx);
        AddQuadraticRoots(ay, by, cy);
    }

    private ArrayList CollectPoints(PointF start, PointF firstControl, PointF secondControl, PointF end)
    {
        ArrayList points = new ArrayList();
        // Endpoints are always present, so the list is never empty and BoundsOf never returns its
        // starting extremes.
        points.Add(start);
        points.Add(end);
        
        for (int i = 0; i < rootCount; i++)
        {
            double t = roots[i];
            double x = EvaluateCubic(start.X, firstControl.X, secondControl.X, end.X, t);
            double y = EvaluateCubic(start.Y, firstControl.Y, secondControl.Y, end.Y, t);
            PointF point = new PointF((float)x, (float)y);
            points.Add(point);
        }
        
        return points;
    }

    private RectangleF BoundsOf(ArrayList points)
    {
		float minX = float.MaxValue;
		float minY = float.MaxValue;
		float maxX = float.MinValue;
		float maxY = float.MinValue;

		foreach (PointF point in points)
		{
			minX = Math.Min(point.X, minX);
			minY = Math.Min(point.Y, minY);
			maxX = Math.Max(point.X, maxX);
			maxY = Math.Max(point.Y, maxY);
		}

        return new RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    private void AddQuadraticRoots(double a, double b, double c)
    {
        
        // When a is zero the derivative is linear; if b is also zero it is constant and yields no
        // turning point.
        if (a == 0.0f)
        {
            if (b == 0.0f)
            {
                return;
            }
            
            AddRoot(-c / b);
            return;
        }
        
        double discriminant = Discriminant(a, b, c);
        
        if (discriminant < 0.0f)
        {
            return;
        }
        
        // A zero discriminant is a double root, so it is added once.
        if (discriminant == 0.0f)
        {
            AddRoot(SolveQuadratic(a, b, c, true));
        }
        else
        {
			AddRoot(SolveQuadratic(a, b, c, true));
			AddRoot(SolveQuadratic(a, b, c, false));
        }
    }

    /// <summary>
    /// Only t in [0, 1] lies on the segment. A t of exactly 0 or 1 is kept even though it repeats
    /// an endpoint.
    /// </summary>
    private void AddRoot(double t)
    {
        if (1.0f < t)
        {
            return;
        }
        
        if (t < 0.0f)
        {
            return;
        }
        
        roots[rootCount] = t;
        rootCount++;
    }
}
