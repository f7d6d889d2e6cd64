/*
 * Represents a bounded segment between two points on top of a GeometricShape, and caches its
 * length at construction. ContainsPoint narrows the base line test to the segment itself. The
 * static intersection helpers first let GeometricShape.LinesIntersect write a candidate into
 * points[0], then reject it unless it lies within the segment or segments being tested.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class LineSegment : GeometricShape
{
	internal LineSegment(PointF start, PointF end) : base(start, end)
	{
		this.start = start;
		this.end = end;
		this.length = GeometryUtil2.Distance(this.start, this.end);
	}

	[SpecialName]
	internal float Slope()
	{
		// Returns the same start-to-end distance as the cached length, and IntersectAt uses it as
		// the segment's length.
		return GeometryUtil2.Distance(this.start, this.end);
	}

	[SpecialName]
	internal PointF Start()
	{
		return this.start;
	}

	[SpecialName]
	internal PointF End()
	{
		return this.end;
	}

	internal bool ContainsPoint(PointF point)
	{
		if (GeometryUtil2.AreEqual(this.start, point))
		{
			return true;
		}
		if (GeometryUtil2.AreEqual(this.end, point))
		{
			return true;
		}
		if (!this.IsOnLine(point))
		{
			return false;
		}
		// IsOnLine only places the point on the line, so points beyond either end are then
		// filtered by distance and by direction.
		float distance = GeometryUtil2.Distance(this.start, point);
		if (distance > this.length)
		{
			return false;
		}
		// A point within the length but on the far side of start is rejected here: for start
		// (0,0), end (4,0) and point (-2,0), the end lies at positive X but the point does not,
		// giving false. Vertical segments compare Y because their X differences are zero.
		if (!this.IsVertical())
		{
			return this.end.X - this.start.X > 0f == point.X - this.start.X > 0f;
		}
		return this.end.Y - this.start.Y > 0f == point.Y - this.start.Y > 0f;
	}

	internal PointF IntersectAt(float distance)
	{
		float segmentLength = this.Slope();
		// Distances outside the range 0 to the length return PointF.Empty, which is also the
		// origin.
		if (distance < 0f)
		{
			return PointF.Empty;
		}
		if (distance > segmentLength)
		{
			return PointF.Empty;
		}
		if (distance == 0f)
		{
			return this.Start();
		}
		if (GeometryUtil2.AreEqual(distance, segmentLength))
		{
			return this.End();
		}
		// The distance passed to PointAtDistance is negated when start lies right of end with a
		// non-negative Gradient, left of end with a negative Gradient, or on a vertical segment
		// has the larger Y.
		bool reverse = false;
		if (this.Gradient() >= 0f && this.Start().X > this.End().X)
		{
			reverse = true;
		}
		else if (this.Gradient() < 0f && this.Start().X < this.End().X)
		{
			reverse = true;
		}
		else if (this.IsVertical() && this.Start().Y > this.End().Y)
		{
			reverse = true;
		}
		PointF[] result = new PointF[1];
		result[0] = PointF.Empty;
		this.PointAtDistance(this.Start(), distance * (reverse ? -1 : 1), result);
		return result[0];
	}

	internal static bool IntersectsWithSegments(LineSegment first, LineSegment second, PointF[] points, bool flag)
	{
		if (!GeometricShape.LinesIntersect(first, second, points, flag))
		{
			return false;
		}
		if (!first.ContainsPoint(points[0]))
		{
			return false;
		}
		if (!second.ContainsPoint(points[0]))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only the segment's bounds are checked against points[0]; the shape's bounds are not tested
	/// here.
	/// </summary>
	internal static bool IntersectsWithShape(LineSegment segment, GeometricShape shape, PointF[] points, bool flag)
	{
		if (!GeometricShape.LinesIntersect(segment, shape, points, flag))
		{
			return false;
		}
		if (!segment.ContainsPoint(points[0]))
		{
			return false;
		}
		return true;
	}

	internal static bool IntersectsWithPoints(LineSegment first, LineSegment second, PointF[] points)
	{
		if (!GeometricShape.LinesIntersect(first, second, points))
		{
			return false;
		}
		if (!first.ContainsPoint(points[0]))
		{
			return false;
		}
		if (!second.ContainsPoint(points[0]))
		{
			return false;
		}
		return true;
	}

	internal static bool Intersects(LineSegment first, LineSegment second)
	{
		// A one-element buffer is enough because only points[0] is read after LinesIntersect.
		PointF[] points = new PointF[1];
		points[0] = PointF.Empty;
		return LineSegment.IntersectsWithPoints(first, second, points);
	}

	private readonly PointF start;

	private readonly PointF end;

	private readonly float length;
}
