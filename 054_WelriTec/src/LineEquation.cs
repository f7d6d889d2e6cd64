/*
 * Models a 2D line either as y = Slope·x + Intercept or, when vertical, as x = Intercept, and
 * answers queries on it: evaluating y, side tests, parallel and perpendicular lines, offsetting,
 * walking along it and intersecting two lines. Near-equal values are compared through
 * GeometryHelper2.AreEqual, so two points with almost equal X give a vertical line. Methods that
 * yield a point write it into result[0] of an array the caller supplies, which must hold at least
 * one element.
 */
using System;
using System.Drawing;

internal class LineEquation
{
	private float slope;

	private float intercept;

	/// <summary>
	/// A vertical line keeps slope at its default 0 and stores its X position in intercept, so code
	/// must check IsVertical before trusting Slope.
	/// </summary>
	private bool isVertical;

	internal LineEquation()
	{
	}

	internal LineEquation(PointF first, PointF second)
	{
		if (GeometryHelper2.AreEqual(first.X, second.X))
		{
			isVertical = true;
			Intercept = first.X;
			return;
		}
		// Example: (0,1) and (2,5) give slope 4/2 = 2 and intercept 1 - 2·0 = 1.
		Slope = (first.Y - second.Y) / (first.X - second.X);
		Intercept = first.Y - Slope * first.X;
	}

	internal float GetYAt(float x)
	{
		if (!IsVertical)
		{
			return Slope * x + Intercept;
		}
		return Intercept;
	}

	internal bool IsAbove(PointF point)
	{
		if (!IsVertical)
		{
			return GetYAt(point.X) < point.Y;
		}
		// For a vertical line, above means to the right, that is a larger X.
		return Intercept < point.X;
	}

	internal LineEquation Shift(float distance)
	{
		float offset = 0f;
		if (Slope != 0f)
		{
			// Dividing by |cos(atan(slope))| turns a perpendicular distance into a vertical
			// intercept change: slope 1 and distance 1 give 1/0.7071 ≈ 1.414. Vertical lines take
			// the else branch and move their X by distance.
			float cosine = (float)Math.Abs(Math.Cos(Math.Atan(Slope)));
			offset = distance / cosine;
		}
		else
		{
			offset = distance;
		}
		LineEquation line = new LineEquation();
		line.isVertical = IsVertical;
		line.Slope = Slope;
		line.Intercept = Intercept + offset;
		return line;
	}

	internal LineEquation GetPerpendicularThrough(PointF point)
	{
		return GetPerpendicularThrough(point, false);
	}

	internal LineEquation GetPerpendicularThrough(PointF point, bool requireOnLine)
	{
		LineEquation line = new LineEquation();
		if (IsVertical)
		{
			if (requireOnLine && !GeometryHelper2.AreEqual(point.X, Intercept))
			{
				return null;
			}
			return new LineEquation(point, new PointF(point.X + 1f, point.Y));
		}
		if (Slope == 0f)
		{
			if (requireOnLine && !GeometryHelper2.AreEqual(point.Y, Intercept))
			{
				return null;
			}
			line.isVertical = true;
			line.Intercept = point.X;
			return line;
		}
		if (requireOnLine && !GeometryHelper2.AreEqual(GetYAt(point.X), point.Y))
		{
			return null;
		}
		line.Slope = -1f / Slope;
		// The result passes through (point.X, GetYAt(point.X)): slope 2, intercept 1 and point
		// (1,3) give slope -0.5 and intercept 1·2.5 + 1 = 3.5, so y at x = 1 is 3.
		line.Intercept = point.X * (Slope - line.Slope) + Intercept;
		return line;
	}

	internal LineEquation ParallelThrough(PointF point)
	{
		LineEquation line = new LineEquation();
		if (IsVertical)
		{
			line.isVertical = true;
			line.Intercept = point.X;
			return line;
		}
		line.Slope = Slope;
		line.Intercept = point.Y - Slope * point.X;
		return line;
	}

	internal bool PassesThrough(PointF point)
	{
		if (IsVertical)
		{
			return GeometryHelper2.AreEqual(point.X, Intercept);
		}
		return GeometryHelper2.AreEqual(point.Y, GetYAt(point.X));
	}

	internal void GetPointAt(PointF start, float distance, PointF[] result)
	{
		GetPointAt(start, distance, result, false);
	}

	internal bool GetPointAt(PointF start, float distance, PointF[] result, bool requireOnLine)
	{
		if (requireOnLine && !PassesThrough(start))
		{
			return false;
		}
		if (IsVertical)
		{
			result[0] = new PointF(start.X, start.Y + distance);
			return true;
		}
		// Negating distance on falling lines means a positive distance always increases Y, as it
		// does on vertical lines, moving toward smaller X here and larger X on rising lines.
		if (Slope < 0f)
		{
			distance *= -1f;
		}
		double angle = Math.Atan(Slope);
		float x = (float)(Math.Cos(angle) * (double)distance + (double)start.X);
		float y = (float)(Math.Sin(angle) * (double)distance + (double)start.Y);
		result[0] = new PointF(x, y);
		return true;
	}

	internal static bool AreParallel(LineEquation first, LineEquation second)
	{
		if (first.IsVertical && second.IsVertical)
		{
			return true;
		}
		if (!GeometryHelper2.AreEqual(first.Slope, second.Slope))
		{
			return false;
		}
		// Vertical lines keep slope 0, so a vertical and a horizontal line pass the slope test;
		// this later check keeps them from counting as parallel.
		if (first.IsVertical || second.IsVertical)
		{
			return false;
		}
		return true;
	}

	internal static void Intersect(LineEquation first, LineEquation second, PointF[] result)
	{
		TryIntersect(first, second, result, false);
	}

	internal static bool TryIntersect(LineEquation first, LineEquation second, PointF[] result, bool checkParallel)
	{
		float x = 0f;
		float y = 0f;
		if (checkParallel && AreParallel(first, second))
		{
			return false;
		}
		if (first.IsVertical)
		{
			x = first.Intercept;
			y = second.GetYAt(x);
		}
		else if (second.IsVertical)
		{
			x = second.Intercept;
			y = first.GetYAt(x);
		}
		else
		{
			// Solves m1·x + b1 = m2·x + b2; with checkParallel false the caller must pass crossing
			// lines, since equal slopes make the divisor zero.
			x = (second.Intercept - first.Intercept) / (first.Slope - second.Slope);
			y = first.Slope * x + first.Intercept;
		}
		result[0] = new PointF(x, y);
		return true;
	}

	internal static bool TryIntersect(LineEquation first, LineEquation second, PointF[] result)
	{
		if (first.IsVertical && second.IsVertical)
		{
			return false;
		}
		// Unlike AreParallel, this compares slopes exactly, so nearly equal slopes still go on to
		// be intersected.
		if (!first.IsVertical && !second.IsVertical && first.Slope == second.Slope)
		{
			return false;
		}
		return TryIntersect(first, second, result, false);
	}

	internal static LineEquation CreateUnitLine(PointF point, bool horizontal)
	{
		PointF second = new PointF(point.X + (horizontal ? 1 : 0), point.Y + (horizontal ? 0 : 1));
		return new LineEquation(point, second);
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
