/// <summary>
/// Represents a straight line either as y = Slope·x + Intercept or, when IsVertical is set, as x =
/// Intercept with Slope left at zero. Lines are built from two points, derived from another line by
/// shifting, crossing or paralleling it, or intersected through the static helpers. Point-on-line
/// and verticality tests use GeometryHelper2.AreEqual, while some slope checks compare floats
/// exactly. Methods that yield a point write it into result[0] of a caller-supplied array, so that
/// array needs at least one element.
/// </summary>
internal class Line2
{
	private float slope;
	private float intercept;
	private bool isVertical;
	internal Line2()
	{
	}
	internal Line2(System.Drawing.PointF point1, System.Drawing.PointF point2)
	{
		if (GeometryHelper2.AreEqual(point1.X, point2.X))
		{
			isVertical = true;
			Intercept = point1.X;
			return;
		}
		// For points (0,1) and (2,5), the slope is 2 and the intercept is 1.
		Slope = (point1.Y - point2.Y) / (point1.X - point2.X);
		Intercept = point1.Y - Slope * point1.X;
	}
	/// <summary>
	/// For a vertical line, this returns the line's X position whatever x is.
	/// </summary>
	internal float YAt(float x)
	{
		if (!IsVertical)
		{
			return Slope * x + Intercept;
		}
		return Intercept;
	}
	/// <summary>
	/// Non-vertical lines compare the point's Y with the line's Y at the same X; vertical lines
	/// compare X positions instead.
	/// </summary>
	internal bool IsBelow(System.Drawing.PointF point)
	{
		if (!IsVertical)
		{
			return YAt(point.X) < point.Y;
		}
		return Intercept < point.X;
	}
	/// <summary>
	/// Dividing by |cos(atan(slope))| makes the perpendicular gap between the two lines equal
	/// distance. For slope 1 and distance 1, the intercept grows by about 1.414. Vertical lines
	/// keep slope 0, so their X simply moves by distance.
	/// </summary>
	internal Line2 ShiftIntercept(float distance)
	{
		float shift;
		if (Slope == 0f)
		{
			shift = distance;
		}
		else
		{
			float cos = (float)System.Math.Abs(System.Math.Cos(System.Math.Atan(Slope)));
			shift = distance / cos;
		}
		Line2 line = new Line2();
		line.isVertical = IsVertical;
		line.Slope = Slope;
		line.Intercept = Intercept + shift;
		return line;
	}
	internal Line2 PerpendicularThrough(System.Drawing.PointF point)
	{
		return CrossingLine(point, false);
	}
	/// <summary>
	/// With checkOnLine set, returns null unless the point lies on this line. Otherwise it returns
	/// the perpendicular line.
	/// </summary>
	internal Line2 CrossingLine(System.Drawing.PointF point, bool checkOnLine)
	{
		Line2 line = new Line2();
		if (IsVertical)
		{
			if (!checkOnLine || GeometryHelper2.AreEqual(point.X, Intercept))
			{
				return new Line2(point, new System.Drawing.PointF(point.X + 1f, point.Y));
			}
			return null;
		}
		if (Slope == 0f)
		{
			if (!checkOnLine || GeometryHelper2.AreEqual(point.Y, Intercept))
			{
				line.isVertical = true;
				line.Intercept = point.X;
				return line;
			}
			return null;
		}
		if (checkOnLine && !GeometryHelper2.AreEqual(YAt(point.X), point.Y))
		{
			return null;
		}
		line.Slope = -1f / Slope;
		// This line passes through (point.X, YAt(point.X)), which coincides with point only when
		// point lies on this line.
		line.Intercept = point.X * (Slope - line.Slope) + Intercept;
		return line;
	}
	internal Line2 ParallelThrough(System.Drawing.PointF point)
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
	/// <summary>
	/// True when the point lies on the line within AreEqual tolerance. Despite the name, it does
	/// not test which side the point is on.
	/// </summary>
	internal bool IsPointAbove(System.Drawing.PointF point)
	{
		if (IsVertical)
		{
			return GeometryHelper2.AreEqual(point.X, Intercept);
		}
		return GeometryHelper2.AreEqual(point.Y, YAt(point.X));
	}
	internal void GetOffsetPoint(System.Drawing.PointF point, float distance, System.Drawing.PointF[] result)
	{
		this.TryGetOffsetPoint(point, distance, result, false);
	}
	internal bool TryGetOffsetPoint(System.Drawing.PointF point, float distance, System.Drawing.PointF[] result, bool checkOnLine)
	{
		if (checkOnLine && !IsPointAbove(point))
		{
			return false;
		}
		if (IsVertical)
		{
			result[0] = new System.Drawing.PointF(point.X, point.Y + distance);
			return true;
		}
		// Negating for negative slopes makes a positive distance always move toward larger Y. It
		// moves toward larger X on a horizontal line. For slope -1 and distance 2, the point moves
		// by about (-1.414, +1.414).
		if (Slope < 0f)
		{
			distance *= -1f;
		}
		double angle = System.Math.Atan(Slope);
		float num = (float)(System.Math.Cos(angle) * (double)distance + (double)point.X);
		float num2 = (float)(System.Math.Sin(angle) * (double)distance + (double)point.Y);
		result[0] = new System.Drawing.PointF(num, num2);
		return true;
	}
	/// <summary>
	/// Reports parallel lines, not coincident ones: two verticals, or two non-verticals with equal
	/// slopes, whatever their intercepts.
	/// </summary>
	internal static bool AreOverlapping(Line2 first, Line2 second)
	{
		if (first.IsVertical && second.IsVertical)
		{
			return true;
		}
		return GeometryHelper2.AreEqual(first.Slope, second.Slope) && !first.IsVertical && !second.IsVertical;
	}
	internal static void GetIntersectionPoint(Line2 first, Line2 second, System.Drawing.PointF[] result)
	{
		TryGetIntersection(first, second, result, false);
	}
	internal static bool TryGetIntersection(Line2 first, Line2 second, System.Drawing.PointF[] result, bool checkParallel)
	{
		float a;
		float b;
		if (checkParallel && AreOverlapping(first, second))
		{
			return false;
		}
		if (first.IsVertical)
		{
			a = first.Intercept;
			b = second.YAt(a);
		}
		else if (second.IsVertical)
		{
			a = second.Intercept;
			b = first.YAt(a);
		}
		else
		{
			// For y = 2x + 1 and y = -x + 4, x = (4 - 1) / (2 + 1) = 1 and y = 3.
			a = (second.Intercept - first.Intercept) / (first.Slope - second.Slope);
			b = first.Slope * a + first.Intercept;
		}
		result[0] = new System.Drawing.PointF(a, b);
		return true;
	}
	/// <summary>
	/// Rejects two verticals and two non-vertical lines whose slopes match exactly, with no
	/// tolerance as in AreOverlapping. Every other pair is intersected.
	/// </summary>
	internal static bool TryGetIntersection(Line2 first, Line2 second, System.Drawing.PointF[] result)
	{
		if (first.IsVertical && second.IsVertical)
		{
			return false;
		}
		if (first.IsVertical || second.IsVertical || first.Slope != second.Slope)
		{
			return TryGetIntersection(first, second, result, false);
		}
		return false;
	}
	/// <summary>
	/// A horizontal step gives slope 0 through the point. A vertical step gives equal X values and
	/// so a vertical line.
	/// </summary>
	internal static Line2 CreateUnitStep(System.Drawing.PointF point, bool horizontal)
	{
		return new Line2(point, new System.Drawing.PointF(point.X + (horizontal ? 1 : 0), point.Y + (horizontal ? 0 : 1)));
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
