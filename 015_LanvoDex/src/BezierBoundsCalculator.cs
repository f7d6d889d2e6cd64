/*
 * Computes the axis-aligned bounding rectangle of a cubic Bezier curve, either from a shape's
 * Points or from four explicit points. The calculation first sets each axis's derivative to zero,
 * giving a quadratic whose coefficients come from the three Derivative helpers, and keeps the
 * parameter values of its roots that lie in [0,1]. It then evaluates the curve at those parameters
 * and takes the min and max over those points and both endpoints. The roots buffer and rootCount
 * are instance state shared across these steps, so each ComputeBounds call resets the count before
 * it searches again.
 */
using System;
using System.Collections;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using System.Security.Cryptography;

class BezierBoundsCalculator {

      /// <summary>
      /// Holds up to four parameter values: the x and y derivative quadratics each give at most two
      /// roots.
      /// </summary>
      private readonly double[] roots = new double[4];
      private int rootCount = 0;
      // Methods
      public RectangleF GetBounds(QuadrilateralShape shape) 
      {
            if (shape == null) 
            {
                  return RectangleF.Empty;
            }
            CubicBezier3 curve = shape.Points;
            return this.ComputeBounds(curve.Start, curve.Control1,
curve.Control2, curve.End);
      }

      public RectangleF ComputeBounds(PointF start, PointF control1, PointF control2,
PointF end) 
      {
            // When all four points coincide, the result is a zero-size rectangle at that point,
            // and the root state is left untouched.
            if ((start == control1) && (start == control2) && (start == end)) 
            {
                  return new RectangleF(start, SizeF.Empty);
            }
            // Clearing the count stops roots left from an earlier curve from being evaluated on
            // this one.
            this.rootCount = 0;
            this.FindExtrema(start, control1, control2, end);
            ArrayList points = this.CollectPoints(start, control1, control2, end);
            return this.BoundsOf(points);
      }

      private static double Evaluate(double p0, double p1, double p2,
double p3, double t) 
      {
            // Expanded power form of the cubic Bernstein polynomial. It gives p0 at t=0 and p3 at
            // t=1. For example, with p0..p3 = 0,0,1,1 and t=0.5: -2*0.125 + 3*0.25 + 0 + 0 = 0.5.
            return ((((((p3 - (3.0 * p2)) + (3.0 * p1)) - p0) *
Math.Pow(t, 3.0)) + ((((3.0 * p2) - (6.0 * p1)) + (3.0 * p0)) *
Math.Pow(t, 2.0))) + ((((3.0 * p1) - (3.0 * p0)) * t) + p0));
      }

      private static double DerivativeA(double p0, double p1, double p2,
double p3) 
      {
            // DerivativeA, B and C are the t², t and constant coefficients of the curve's
            // derivative, which is 3(p3-3p2+3p1-p0)t² + 2(3p2-6p1+3p0)t + 3(p1-p0).
            return ((((3.0 * p3) - (9.0 * p2)) + (9.0 * p1)) - (3.0
* p0));
      }

      private static double DerivativeB(double p0, double p1, double p2) 
      {
            return (((6.0 * p2) - (12.0 * p1)) + (6.0 * p0));
      }

      private static double DerivativeC(double p0, double p1) 
      {
            return ((3.0 * p1) - (3.0 * p0));
      }

      // Discriminant of quadratic
      private static double Discriminant(double a, double b, double c) 
      {
            return (Math.Pow(b, 2.0) - ((4.0 * a) * c));
      }

      private static double SolveQuadratic(double a, double b, double c,
bool positive) 
      {
            // Quadratic formula with a chosen sign. AddRoots calls this only when a is nonzero and
            // the discriminant is not negative, so the square root and the division stay defined.
            double discriminant =
BezierBoundsCalculator.Discriminant(a, b, c);
            double negatedB = -b;
            double root = Math.Sqrt(discriminant);
            double sign = positive ? 1.0 : -1.0;
            return ((negatedB + (root * sign)) / (2.0 * a));
      }

      private void FindExtrema(PointF start, PointF control1, PointF control2, PointF
end) 
      {
            // The x and y coefficients are solved separately, because a bound on either axis can
            // only occur where that axis's derivative is zero or at an endpoint.
            double ax = BezierBoundsCalculator.DerivativeA((double)start.X,
(double)control1.X, (double)control2.X, (double)end.X);
            double bx = BezierBoundsCalculator.DerivativeB((double)start.X,
(double)control1.X, (double)control2.X);
            double cx = BezierBoundsCalculator.DerivativeC((double)start.X,
(double)control1.X);
            double ay = BezierBoundsCalculator.DerivativeA((double)start.Y,
(double)control1.Y, (double)control2.Y, (double)end.Y);
            double by = BezierBoundsCalculator.DerivativeB((double)start.Y,
(double)control1.Y, (double)control2.Y);
            double cy = BezierBoundsCalculator.DerivativeC((double)start.Y,
(double)control1.Y);
            this.AddRoots(ax, bx, cx);
            this.AddRoots(ay, by, cy);
      }

      private ArrayList CollectPoints(PointF start, PointF control1, PointF control2,
PointF end) 
      {
            // Both endpoints are always included, so the list is never empty, and extremes at t=0
            // or t=1 are covered even when no interior root exists.
            ArrayList points = new ArrayList();
            points.Add(start);
            points.Add(end);
            for (int i = 0; i < this.rootCount;
i++) 
            {
                  double t = this.roots[i];
                  double x = BezierBoundsCalculator.Evaluate((double)start.X,
(double)control1.X, (double)control2.X, (double)end.X, t);
                  double y = BezierBoundsCalculator.Evaluate((double)start.Y,
(double)control1.Y, (double)control2.Y, (double)end.Y, t);
                  PointF point = new PointF((float)x,
(float)y);
                  points.Add(point);
            }
            return points;
      }

      private RectangleF BoundsOf(ArrayList points) 
      {
            // Starting from the extreme float values lets the first point set all four bounds.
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
            return new RectangleF(minX, minY, maxX -
minX, maxY - minY);
      }

      private void AddRoots(double a, double b, double c) 
      {
            // The discriminant is computed up front but is only used in the branches where a is
            // nonzero.
            double discriminant =
BezierBoundsCalculator.Discriminant(a, b, c);
            // When a is zero the derivative is linear, bt + c, with root -c/b. If b is also zero
            // the derivative is constant, there is no isolated root, and nothing is added.
            if (a == 0.0) 
            {
                  if (b == 0.0) 
                  {
                        return;
                  }
                  this.AddRoot(-c / b);
            }
            else if (discriminant < 0.0) 
            {
                  return;
            }
            else if (discriminant == 0.0) 
            {
                  // A zero discriminant means a single double root, -b/2a, so it is added once.
                  this.AddRoot(BezierBoundsCalculator.SolveQuadratic(a, b, c, true));
            }
            else 
            {
                  this.AddRoot(BezierBoundsCalculator.SolveQuadratic(a, b, c, true));
                  this.AddRoot(BezierBoundsCalculator.SolveQuadratic(a, b, c, false));
            }
      }

      private void AddRoot(double t) 
      {
            // Only parameters inside [0,1] lie on the drawn segment; roots outside that range are
            // dropped.
            if ((t < 0.0) || (t > 1.0)) 
            {
                  return;
            }
            this.roots[this.rootCount] = t;
            this.rootCount++;
      }
}
