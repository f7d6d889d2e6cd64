/*
 * Static helpers for rectangles, points and polygons using System.Drawing floats. Scale and Union
 * reduce shapes to corner arrays and take their BoundingRectangle. ScaledCorners and RotateAround
 * pass their input through a TransformMatrix configured with the factor or angle and the
 * rectangle's center or the given pivot. Point and value comparisons use a 0.001 tolerance.
 */
using System.Collections;
using System.Drawing;
using System;

internal class GeometryHelper2 {

	public const float Epsilon = 0.001f;

	public static PointF Center(RectangleF rect) {
		return new System.Drawing.PointF(rect.X + rect.Width / 2.0f, rect.Y + rect.Height / 2.0f);
	}

	public static PointF[] Corners(RectangleF rect) {
		// Corners come in the order top-left, top-right, bottom-right, bottom-left.
		return new System.Drawing.PointF[] {new System.Drawing.PointF(rect.Left, rect.Top), new System.Drawing.PointF(rect.Right, rect.Top), new System.Drawing.PointF(rect.Right, rect.Bottom), new System.Drawing.PointF(rect.Left, rect.Bottom)};
	}

	public static RectangleF Scale(RectangleF rect, float factor) {
		return BoundingRectangle(ScaledCorners(rect, factor));
	}

	/// <summary>
	/// Returns the smallest axis-aligned rectangle holding every point, so (1,5) and (3,2) give X
	/// 1, Y 2, width 2 and height 3. Null or empty input yields RectangleF.Empty.
	/// </summary>
	public static RectangleF BoundingRectangle(PointF[] points) {
		if(points == null || points.Length == 0)
			return RectangleF.Empty;
		float maxX = points[0].X;
		float minX = maxX;
		float maxY = points[0].Y;
		float minY = maxY;
		for (int index = 0; index < points.Length; index++) {
			System.Drawing.PointF point = points[index];
			// The else branches are sound because a value above the maximum can never also be
			// below the minimum.
			if(point.X > maxX)
				maxX = point.X;
			else if(point.X < minX)
				minX = point.X;
			if(point.Y > maxY)
				maxY = point.Y;
			else if(point.Y < minY)
				minY = point.Y;
		}
		return new RectangleF(minX, minY, maxX - minX, maxY - minY);
	}

	public static PointF[] ScaledCorners(RectangleF rect, float factor) {
		TransformMatrix matrix = new TransformMatrix();
		matrix.alhe(factor, Center(rect));
		PointF[] corners = Corners(rect);
		matrix.alhe(corners);
		return corners;
	}

	public static PointF RotateAround(PointF point, PointF center, float angle) {
		TransformMatrix matrix = new TransformMatrix();
		matrix.alhe(angle, center);
		return matrix.alhe(point);
	}

	public static RectangleF Union(RectangleF first, RectangleF second) {
		PointF[] firstCorners = Corners(first);
		PointF[] secondCorners = Corners(second);
		// Working from corners makes the result cover both inputs even when one has a negative
		// width or height.
		return BoundingRectangle(new PointF[] {firstCorners[0], firstCorners[1], firstCorners[2], firstCorners[3], secondCorners[0], secondCorners[1], secondCorners[2], secondCorners[3]});
	}

	/// <summary>
	/// Treats x and y as fractions of the rectangle, so (0.5, 0.5) in (10, 20, 100, 40) maps to
	/// (60, 40).
	/// </summary>
	public static PointF MapToRectangle(float x, float y, RectangleF rect) {
		return new PointF(x * rect.Width + rect.X, y * rect.Height + rect.Y);
	}

	/// <summary>
	/// Sums the shoelace cross products of a closed polygon, and a negative total means clockwise.
	/// For example, (0,0),(1,0),(1,1) sums to 1, giving false, and empty or single-point input also
	/// gives false. Two points are judged only by whether the second lies left of the first.
	/// </summary>
	public static bool IsClockwise(PointF[] points) {
		float area = 0.0f;
		if(points.Length == 2) {
			float deltaX = points[1].X - points[0].X;
			return deltaX < 0.0f;
		}
		for (int index = 0; index < points.Length; index++) {
			if(index != points.Length - 1)
				area += points[index].X * points[index + 1].Y - points[index + 1].X * points[index].Y;
			else
				area += points[index].X * points[0].Y - points[0].X * points[index].Y;
		}
		return area < 0.0f;
	}

	public static bool IsClockwise(ArrayList points) {
		return IsClockwise((PointF[]) points.ToArray(typeof(PointF)));
	}

	public static float Distance(PointF first, PointF second) {
		return (float) Math.Sqrt(Square(first.X - second.X) + Square(first.Y - second.Y));
	}

	/// <summary>
	/// The comparison is strict, so a point exactly at the distance counts as outside.
	/// </summary>
	public static bool IsWithinDistance(PointF first, PointF second, float distance) {
		return Distance(first, second) < distance;
	}

	public static bool AreEqual(PointF first, PointF second) {
		return Distance(first, second) < 0.001f;
	}

	public static bool NearlyEqual(float first, float second) {
		return Math.Abs(second - first) < 0.001f;
	}

	public static float Square(float value) {
		return value * value;
	}

	/// <summary>
	/// A null array throws, and an empty one yields zero.
	/// </summary>
	public static float SumMeasures(QuadraticCurve[] curves) {
		float total = 0.0f;
		for (int index = 0; index < curves.Length; index++) {
			total += curves[index].ArcLength();
		}
		return total;
	}
}
