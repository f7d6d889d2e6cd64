/*
 * Represents an infinite 2D line in slope-intercept form, or as a vertical line whose Intercept
 * holds its X, and derives new lines and points from it. The constructors, FromUnitStep and the
 * derived-line methods all fill the same three fields, and each query checks IsVertical first
 * because Slope is left at 0 for vertical lines. Point-on-line tests go through
 * GeometryHelper2.NearlyEqual. The point-producing methods write their answer into result[0] of an
 * array the caller supplies.
 */
using System;
using System.Drawing;

internal class Line2
{
	private float slope;

	private float intercept;

	/// <summary>
	/// When true, Intercept is the line's X and Slope stays 0.
	/// </summary>
	private bool isVertical;

	internal Line2()
	{
	}

	/// <summary>
	/// Points whose X values are nearly equal give a vertical line; otherwise, for example, (0,0)
	/// and (2,4) give Slope 2 and Intercept 0.
	/// </summary>
	internal Line2(PointF first, PointF second)
	{
		if (GeometryHelper2.NearlyEqual(first.X, second.X))
		{
			isVertical = true;
			Intercept = first.X;
		}
		else
		{
			Slope = (first.Y - second.Y) / (first.X - second.X);
			Intercept = first.Y - Slope * first.X;
		}
	}

	internal float YAt(float x)
	{
		if (IsVertical)
		{
			return Intercept;
		}
		return Slope * x + Intercept;
	}

	/// <summary>
	/// True when the point's Y exceeds the line's Y at that X; for a vertical line, true when the
	/// point lies to the right of it.
	/// </summary>
	internal bool IsBelow(PointF point)
	{
		if (IsVertical)
		{
			return Intercept < point.X;
		}
		return YAt(point.X) < point.Y;
	}

	/// <summary>
	/// Moving by a perpendicular distance d shifts the Y intercept by d / |cos(atan(Slope))|; for
	/// Slope 1 and d 1 that is about 1.414. Vertical and horizontal lines both have Slope 0, so
	/// their intercept moves by d directly.
	/// </summary>
	internal Line2 ShiftPerpendicular(float distance)
	{
		float offset;
		if (Slope == 0f)
		{
			offset = distance;
		}
		else
		{
			float cosine = (float)Math.Abs(Math.Cos(Math.Atan(Slope)));
			offset = distance / cosine;
		}
		Line2 result = new Line2();
		result.isVertical = IsVertical;
		result.Slope = Slope;
		result.Intercept = Intercept + offset;
		return result;
	}

	internal Line2 PerpendicularThrough(PointF point)
	{
		return PerpendicularTowards(point, false);
	}

	/// <summary>
	/// With mustLieOnLine set, returns null when the point is not on this line. A vertical line
	/// yields a horizontal line through the point, and a horizontal line yields a vertical one.
	/// </summary>
	internal Line2 PerpendicularTowards(PointF point, bool mustLieOnLine)
	{
		Line2 result = new Line2();
		if (IsVertical)
		{
			if (mustLieOnLine && !GeometryHelper2.NearlyEqual(point.X, Intercept))
			{
				return null;
			}
			return new Line2(point, new PointF(point.X + 1f, point.Y));
		}
		if (Slope == 0f)
		{
			if (mustLieOnLine && !GeometryHelper2.NearlyEqual(point.Y, Intercept))
			{
				return null;
			}
			result.isVertical = true;
			result.Intercept = point.X;
			return result;
		}
		if (mustLieOnLine && !GeometryHelper2.NearlyEqual(YAt(point.X), point.Y))
		{
			return null;
		}
		result.Slope = -1f / Slope;
		// This is YAt(point.X) - result.Slope * point.X, so the perpendicular passes through the
		// line's own point at point.X, which is the given point only when that point lies on the
		// line.
		result.Intercept = point.X * (Slope - result.Slope) + Intercept;
		return result;
	}

	internal Line2 ParallelThrough(PointF point)
	{
		Line2 result = new Line2();
		if (IsVertical)
		{
			result.isVertical = true;
			result.Intercept = point.X;
			return result;
		}
		result.Slope = Slope;
		result.Intercept = point.Y - Slope * point.X;
		return result;
	}

	internal bool Contains(PointF point)
	{
		if (IsVertical)
		{
			return GeometryHelper2.NearlyEqual(point.X, Intercept);
		}
		return GeometryHelper2.NearlyEqual(point.Y, YAt(point.X));
	}

	internal void PointAtDistance(PointF point, float distance, PointF[] result)
	{
		TryPointAtDistance(point, distance, result, false);
	}

	internal bool TryPointAtDistance(PointF point, float distance, PointF[] result, bool mustLieOnLine)
	{
		if (mustLieOnLine && !Contains(point))
		{
			return false;
		}
		if (IsVertical)
		{
			result[0] = new PointF(point.X, point.Y + distance);
			return true;
		}
		// Flipping the sign for negative slopes makes a positive distance always move toward
		// larger Y, or toward larger X on a horizontal line; for Slope 1 and distance 2 the step
		// is about (+1.414, +1.414).
		if (Slope < 0f)
		{
			distance *= -1f;
		}
		double angle = Math.Atan(Slope);
		float x = (float)(Math.Cos(angle) * (double)distance + (double)point.X);
		float y = (float)(Math.Sin(angle) * (double)distance + (double)point.Y);
		result[0] = new PointF(x, y);
		return true;
	}

	/// <summary>
	/// Returns true when both lines are vertical, or when neither is vertical and their slopes are
	/// nearly equal; TryIntersect uses it to refuse such pairs.
	/// </summary>
	internal static bool Intersects(Line2 first, Line2 second)
	{
		if (first.IsVertical && second.IsVertical)
		{
			return true;
		}
		if (!GeometryHelper2.NearlyEqual(first.Slope, second.Slope))
		{
			return false;
		}
		return !first.IsVertical && !second.IsVertical;
	}

	internal static void IntersectInto(Line2 first, Line2 second, PointF[] result)
	{
		TryIntersect(first, second, result, false);
	}

	internal static bool TryIntersect(Line2 first, Line2 second, PointF[] result, bool checkParallel)
	{
		if (checkParallel && Intersects(first, second))
		{
			return false;
		}
		float x;
		float y;
		if (first.IsVertical)
		{
			x = first.Intercept;
			y = second.YAt(x);
		}
		else if (second.IsVertical)
		{
			x = second.Intercept;
			y = first.YAt(x);
		}
		else
		{
			// For y = x and y = -x + 2 this gives x = (2 - 0) / (1 - -1) = 1 and y = 1.
			x = (second.Intercept - first.Intercept) / (first.Slope - second.Slope);
			y = first.Slope * x + first.Intercept;
		}
		result[0] = new PointF(x, y);
		return true;
	}

	internal static bool TryIntersectSingle(Line2 first, Line2 second, PointF[] result)
	{
		if (first.IsVertical && second.IsVertical)
		{
			return false;
		}
		// Uses exact slope equality here, unlike Intersects, which uses NearlyEqual.
		if (!first.IsVertical && !second.IsVertical && first.Slope == second.Slope)
		{
			return false;
		}
		return TryIntersect(first, second, result, false);
	}

	/// <summary>
	/// horizontal true adds a point one unit to the right, giving Slope 0; false adds one unit
	/// along Y, giving a vertical line.
	/// </summary>
	internal static Line2 FromUnitStep(PointF point, bool horizontal)
	{
		return new Line2(point, new PointF(point.X + (horizontal ? 1 : 0), point.Y + (horizontal ? 0 : 1)));
	}

	internal float Slope
	{
		get
		{
			return slope;
		}
		set
		{
			slope = value;
		}
	}

	internal float Intercept
	{
		get
		{
			return intercept;
		}
		set
		{
			intercept = value;
		}
	}

	internal bool IsVertical
	{
		get
		{
			return isVertical;
		}
	}
}
