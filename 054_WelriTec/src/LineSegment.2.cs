/*
 * Models a line segment between two points on top of a LineEquation base. Contains first checks
 * the infinite line, then checks the segment's extent. PointAt walks a given distance from Start
 * toward End. The static Intersects and Overlaps methods take the point found by TryIntersect and
 * keep it only when it falls inside the segments.
 */
using System;
using System.Drawing;

internal class LineSegment : LineEquation
{
	private readonly PointF start;
	private readonly PointF end;
	/// <summary>
	/// Cached at construction and used by Contains; the Length property recomputes the same
	/// distance on each call.
	/// </summary>
	private readonly float length;

	internal LineSegment(PointF start, PointF end)
		: base(start, end)
	{
		this.start = start;
		this.end = end;
		length = GeometryHelper2.Distance(this.start, this.end);
	}

	internal float Length
	{
		get
		{
			return GeometryHelper2.Distance(start, end);
		}
	}

	internal PointF Start
	{
		get
		{
			return start;
		}
	}

	internal PointF End
	{
		get
		{
			return end;
		}
	}

	/// <summary>
	/// The endpoints are accepted before the line test, so the result for them does not depend on
	/// PassesThrough.
	/// </summary>
	internal bool Contains(PointF point)
	{
		if (GeometryHelper2.AreEqual(start, point))
		{
			return true;
		}
		if (GeometryHelper2.AreEqual(end, point))
		{
			return true;
		}
		if (!PassesThrough(point))
		{
			return false;
		}
		// A point on the line within the segment's length of Start can still lie behind Start, so
		// the direction check below is needed too.
		float distance = GeometryHelper2.Distance(start, point);
		if (distance > length)
		{
			return false;
		}
		// The point counts only if it lies on the same side of Start as End. For example, with
		// start (0,0), end (4,0) and point (-2,0), the distance is 2 and within the length 4, but
		// -2 is not greater than 0, so the result is false.
		if (IsVertical)
		{
			return end.Y - start.Y > 0f == point.Y - start.Y > 0f;
		}
		return end.X - start.X > 0f == point.X - start.X > 0f;
	}

	internal PointF PointAt(float distance)
	{
		float total = Length;
		// An out-of-range distance returns PointF.Empty rather than throwing, so callers cannot
		// tell this apart from a real point at the origin.
		if (distance < 0f || distance > total)
		{
			return PointF.Empty;
		}
		if (distance == 0f)
		{
			return Start;
		}
		if (GeometryHelper2.AreEqual(distance, total))
		{
			return End;
		}
		// The signed step goes negative when End lies at smaller X than Start, or at smaller Y for
		// a vertical segment, so the walk heads toward End.
		bool reverse = false;
		if (Slope >= 0f && Start.X > End.X)
		{
			reverse = true;
		}
		else if (Slope < 0f && Start.X < End.X)
		{
			reverse = true;
		}
		else if (IsVertical && Start.Y > End.Y)
		{
			reverse = true;
		}
		PointF[] result = new PointF[1];
		result[0] = PointF.Empty;
		PointF origin = Start;
		float direction = reverse ? (-1) : 1;
		// GetPointAt writes its answer into result[0], which stays PointF.Empty if nothing is
		// written.
		GetPointAt(origin, distance * direction, result);
		return result[0];
	}

	/// <summary>
	/// points[0] receives the candidate point from TryIntersect, and the method returns true only
	/// when both segments contain it.
	/// </summary>
	internal static bool Intersects(LineSegment first, LineSegment second, PointF[] points, bool extended)
	{
		if (!TryIntersect(first, second, points, extended))
		{
			return false;
		}
		if (!first.Contains(points[0]))
		{
			return false;
		}
		return second.Contains(points[0]);
	}

	internal static bool Intersects(LineSegment segment, LineEquation line, PointF[] points, bool extended)
	{
		if (!TryIntersect(segment, line, points, extended))
		{
			return false;
		}
		return segment.Contains(points[0]);
	}

	internal static bool Intersects(LineSegment first, LineSegment second, PointF[] points)
	{
		if (!TryIntersect(first, second, points))
		{
			return false;
		}
		if (!first.Contains(points[0]))
		{
			return false;
		}
		return second.Contains(points[0]);
	}

	/// <summary>
	/// Uses a throwaway one-element buffer, so only the yes-or-no answer of the three-argument
	/// Intersects is kept.
	/// </summary>
	internal static bool Overlaps(LineSegment first, LineSegment second)
	{
		PointF[] array = new PointF[1];
		array[0] = PointF.Empty;
		return Intersects(first, second, array);
	}
}
