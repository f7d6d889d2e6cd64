/*
 * Geometry tests on candidate shapes and image pixels: rectangle overlap against bounding boxes,
 * polygon area, even-odd point-in-polygon, and a check that two segments line up and are joined by
 * pixels. The methods are static and share no state; only SegmentsIntersect reads the image,
 * through a RegionTracer run from one segment end toward the other.
 */
using System;
using System.Drawing;

internal class PolygonGeometry
{
	/// <summary>
	/// Stops at the first builder whose bounds contain or intersect rect; an empty list returns
	/// false.
	/// </summary>
	internal static bool RectangleOverlapsBoundedPath(PathBuilderList builders, Rectangle rect)
	{
		for (int i = 0; i < builders.Count; i++)
		{
			Rectangle bounds = builders.GetItem(i).GetBounds();
			if (bounds.Contains(rect))
			{
				return true;
			}
			Rectangle bounds2 = builders.GetItem(i).GetBounds();
			if (bounds2.IntersectsWith(rect))
			{
				return true;
			}
		}
		return false;
	}

	internal static bool RectangleOverlapsShapePath(BarcodeItem item, Rectangle rect)
	{
		Rectangle bounds = item.GetBounds();
		if (bounds.Contains(rect))
		{
			return true;
		}
		Rectangle bounds2 = item.GetBounds();
		return bounds2.IntersectsWith(rect);
	}

	/// <summary>
	/// Shoelace sum of y[i]*(x[i-1]-x[i+1]) with wrapped indices, and Abs makes winding order
	/// irrelevant. Square (0,0),(2,0),(2,2),(0,2) gives terms 0, 0, 4, 4, sum 8, area 4.
	/// </summary>
	internal static double PolygonArea(PointList points)
	{
		int count = points.Count;
		if (count < 3)
		{
			return 0.0;
		}
		double sum = points[0].Y * (points[count - 1].X - points[1].X);
		for (int i = 1; i < count; i++)
		{
			sum += points[i].Y * (points[i - 1].X - points[(i + 1) % count].X);
		}
		return Math.Abs(sum / 2.0);
	}

	/// <summary>
	/// True when any vertex of inner falls inside outer or on one of its vertices; an empty inner
	/// returns false.
	/// </summary>
	internal static bool PathsMatch(BarcodeItem outer, BarcodeItem inner)
	{
		for (int i = 0; i < inner.Points().Count; i++)
		{
			if (IsPointInPolygon(inner.Points()[i], outer.Points()))
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsPointInPolygon(Point point, PointList polygon)
	{
		int next = 0;
		int crossings = 0;
		for (int i = 0; i < polygon.Count; i++)
		{
			next = (i == polygon.Count - 1) ? 0 : next + 1;
			bool onCurrent = point.X == polygon[i].X && point.Y == polygon[i].Y;
			bool onNext = point.X == polygon[next].X && point.Y == polygon[next].Y;
			if (onCurrent || onNext)
			{
				return true;
			}
			if (polygon[i].Y == polygon[next].Y)
			{
				continue;
			}
			// Half-open comparison, so a ray through a vertex shared by two edges is counted once.
			bool straddles = (point.Y < polygon[i].Y) != (point.Y < polygon[next].Y);
			if (!straddles)
			{
				continue;
			}
			// Integer division truncates: edge (0,0)-(4,4) with point (1,2) gives crossX 2, and 1
			// < 2 adds a crossing.
			int crossX = (polygon[next].X - polygon[i].X) * (point.Y - polygon[i].Y) / (polygon[next].Y - polygon[i].Y) + polygon[i].X;
			if (point.X < crossX)
			{
				crossings++;
			}
		}
		return crossings % 2 > 0;
	}

	internal static bool SegmentsIntersect(ImageMatrix image, Point start1, Point end1, Point start2, Point end2, int tolerance)
	{
		int dx1 = start1.X - end1.X;
		int dy1 = start1.Y - end1.Y;
		int dx2 = start2.X - end2.X;
		int dy2 = start2.Y - end2.Y;
		Point target = new Point(-1, -1);
		// With a vertical segment, start1.X must be within tolerance of both ends of the second
		// segment; the horizontal branch applies the same test on Y.
		if (dx1 == 0 || dx2 == 0)
		{
			if (Math.Abs(start1.X - start2.X) > tolerance)
			{
				return false;
			}
			if (Math.Abs(start1.X - end2.X) > tolerance)
			{
				return false;
			}
			target = new Point(start1.X, start2.Y);
		}
		else if (dy1 == 0 || dy2 == 0)
		{
			if (Math.Abs(start1.Y - start2.Y) > tolerance)
			{
				return false;
			}
			if (Math.Abs(start1.Y - end2.Y) > tolerance)
			{
				return false;
			}
			target = new Point(start2.X, start1.Y);
		}
		else
		{
			// Otherwise the two directions must agree to within 0.05 radians of arctangent, and
			// the trace aims at start2.
			double angleTolerance = 0.05;
			double slope1 = dy1 * 1.0 / dx1;
			double slope2 = dy2 * 1.0 / dx2;
			double angle1 = Math.Atan(slope1);
			double angle2 = Math.Atan(slope2);
			if (Math.Abs(angle1 - angle2) > angleTolerance)
			{
				return false;
			}
			target = start2;
		}
		RegionTracer tracer = new RegionTracer(end1.X, end1.Y, target.X, target.Y, image, (ScanOptions2)null, (Border)null);
		int level = image.GetPixel(end1.X, end1.Y) + 4;
		IntList runs = tracer.ComputeRow(level);
		tracer.GetValue();
		int count = runs.Count;
		// One run is accepted at once; otherwise the odd-indexed entries are summed and the result
		// fails as soon as that sum exceeds tolerance.
		if (count == 1)
		{
			return true;
		}
		runs.GetItem(0);
		int gapTotal = 0;
		for (int i = 1; i < count; i++)
		{
			if (i % 2 == 1)
			{
				gapTotal += runs.GetItem(i);
				if (gapTotal > tolerance)
				{
					return false;
				}
			}
		}
		return true;
	}

	public PolygonGeometry()
	{
	}
}
