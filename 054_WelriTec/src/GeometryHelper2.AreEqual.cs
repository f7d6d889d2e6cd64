// Written from its callers: Line2.2 (AreEqual: two coordinates within a small tolerance) and PolygonPath,
// Polygon, PointPolygon, WrapPolygon (IsClockwise: the sign of the polygon's area; the last three called it under the names
// sprℱ/GeometryMath2/spr⃯, declared nowhere). No WelriTec class holds them; the tolerance and the area test are those of the
// LanvoDex class of this name, which is internal.
using System;
using System.Drawing;

internal partial class GeometryHelper2
{
	internal static bool AreEqual(float first, float second)
	{
		return Math.Abs(second - first) < 0.001f;
	}

	internal static bool IsClockwise(PointF[] points)
	{
		if (points.Length == 2)
		{
			return points[1].X - points[0].X < 0.0f;
		}
		float area = 0.0f;
		for (int index = 0; index < points.Length; index++)
		{
			PointF next = points[(index + 1) % points.Length];
			area += points[index].X * next.Y - next.X * points[index].Y;
		}
		return area < 0.0f;
	}
}
