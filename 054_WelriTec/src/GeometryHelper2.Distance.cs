// Written from its callers: 055 Segment2 (the segment over Line2: its length and end-point tests,
// called there PointMath.ᜁ / PointMath.ᜀ on two points) and CurveSampler (the quadratic term, PointMath.__n5feceb..(t)).
// PointMath is this class under another name; the bodies are those of the LanvoDex class of this name, which is internal.
using System;
using System.Drawing;

internal partial class GeometryHelper2
{
	internal static float Distance(PointF first, PointF second)
	{
		return (float)Math.Sqrt(Square(first.X - second.X) + Square(first.Y - second.Y));
	}

	internal static bool AreEqual(PointF first, PointF second)
	{
		return Distance(first, second) < 0.001f;
	}

	internal static float Square(float value)
	{
		return value * value;
	}
}
