/*
 * Evaluates a cubic Bezier curve from its four points. It gives the point at parameter t in
 * Bernstein form, the unsigned curvature at t from the first and second derivatives, and an
 * approximate length from ten chords. Nothing is cached; every function reads the curve points on
 * each use.
 */
using System;
using System.Drawing;

internal class BezierMath
{
	internal static double CurvatureAt(CubicBezier curve, float t)
	{
		// dx and dy below are the first derivative 3(1-t)²(P1-P0) + 6(1-t)t(P2-P1) + 3t²(P3-P2),
		// regrouped per point; ddx and ddy are the second derivative 6(1-t)(P2-2P1+P0) +
		// 6t(P3-2P2+P1).
		double u = 1 - t;
		double u2 = Math.Pow((u), 2);
		double t2 = Math.Pow((t), 2);

		double dx = -3 * curve.StartPoint().X * u2
			+ 3 * curve.FirstControlPoint().X * u * (1 - 3 * t)
			+ 3 * curve.SecondControlPoint().X * t * (2 - 3 * t)
			+ 3 * curve.EndPoint().X * t2;

		double dy = -3 * curve.StartPoint().Y * u2
			+ 3 * curve.FirstControlPoint().Y * u * (1 - 3 * t)
			+ 3 * curve.SecondControlPoint().Y * t * (2 - 3 * t)
			+ 3 * curve.EndPoint().Y * t2;

		double ddx = 6 * curve.StartPoint().X * u
			- 6 * curve.FirstControlPoint().X * (2 - 3 * t)
			+ 6 * curve.SecondControlPoint().X * (1 - 3 * t)
			+ 6 * curve.EndPoint().X * t;

		double ddy = 6 * curve.StartPoint().Y * u
			- 6 * curve.FirstControlPoint().Y * (2 - 3 * t)
			+ 6 * curve.SecondControlPoint().Y * (1 - 3 * t)
			+ 6 * curve.EndPoint().Y * t;

		double dx2 = Math.Pow(dx, 2);
		double dy2 = Math.Pow(dy, 2);

		// Curvature = |x'y'' - x''y'| / (x'² + y'²)^1.5, so it is 0 on a straight stretch and
		// grows as the curve bends more sharply.
		return Math.Abs((dx * ddy - ddx * dy) / Math.Pow(dx2 + dy2, 1.5));
	}

	internal static double CurveLength(CubicBezier curve)
	{
		double length = 0;

		PointF current = PointOnCurve(curve, 0);
		// Samples t = 0, 0.1, ..., 1 and sums the straight distances between neighbours, which is
		// at most the true arc length; a straight curve from (0,0) to (30,40) gives exactly 50.
		for (int i = 1; i <= 10; i++)
		{
			float t = i / 10F;
			PointF old = current;

			current = PointOnCurve(curve, t);

			length += Math.Sqrt(Math.Pow(old.X - current.X, 2) + Math.Pow(old.Y - current.Y, 2));
		}

		return length;
	}

	internal static PointF PointOnCurve(CubicBezier curve, float t)
	{
		float u = 1 - t;

		double u2 = Math.Pow(u, 2);
		double u3 = Math.Pow(u, 3);
		double t2 = Math.Pow(t, 2);
		double t3 = Math.Pow(t, 3);

		PointF point = new PointF(
			(float)(curve.StartPoint().X * u3 +
				3 * t * u2 * curve.FirstControlPoint().X +
				3 * t2 * u * curve.SecondControlPoint().X +
				t3 * curve.EndPoint().X),

			(float)(curve.StartPoint().Y * u3 +
				3 * t * u2 * curve.FirstControlPoint().Y +
				3 * t2 * u * curve.SecondControlPoint().Y +
				t3 * curve.EndPoint().Y));
		return point;
	}
}
