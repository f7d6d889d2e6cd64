using System;
using System.Collections;
using System.Drawing;

internal class RectangleGeometry2
{
	public const float Tolerance = 0.001f;

	public static PointF GetCenter(RectangleF rect)
	{
		return new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
	}

	public static PointF[] GetCorners(RectangleF rect)
	{
		return new PointF[]
		{
			new PointF(rect.Left, rect.Top),
			new PointF(rect.Right, rect.Top),
			new PointF(rect.Right, rect.Bottom),
			new PointF(rect.Left, rect.Bottom)
		};
	}

	public static RectangleF GetRotatedBounds(RectangleF rect, float angle)
	{
		return GetBounds(GetRotatedCorners(rect, angle));
	}

	public static RectangleF GetBounds(PointF[] points)
	{
		if (points == null || points.Length == 0)
		{
			return RectangleF.Empty;
		}

		float maxX = points[0].X;
		float minX = maxX;
		float maxY = points[0].Y;
		float minY = maxY;
		for (int i = 0; i < points.Length; i++)
		{
			PointF point = points[i];
			if (point.X > maxX)
			{
				maxX = point.X;
			}
			else if (point.X < minX)
			{
				minX = point.X;
			}

			if (point.Y > maxY)
			{
				maxY = point.Y;
			}
			else if (point.Y < minY)
			{
				minY = point.Y;
			}
		}
		return new RectangleF(minX, minY, maxX - minX, maxY - minY);
	}

	public static PointF[] GetRotatedCorners(RectangleF rect, float angle)
	{
		TransformMatrix matrix = new TransformMatrix();
		matrix.ahbe(angle, GetCenter(rect));
		PointF[] corners = GetCorners(rect);
		matrix.ahbe(corners);
		return corners;
	}

	public static PointF RotatePoint(PointF point, PointF center, float angle)
	{
		TransformMatrix matrix = new TransformMatrix();
		matrix.ahbe(angle, center);
		return matrix.ahbe(point);
	}

	public static RectangleF GetUnionBounds(RectangleF first, RectangleF second)
	{
		PointF[] a = GetCorners(first);
		PointF[] b = GetCorners(second);
		return GetBounds(new PointF[] { a[0], a[1], a[2], a[3], b[0], b[1], b[2], b[3] });
	}

	public static PointF ToAbsolutePoint(float x, float y, RectangleF rect)
	{
		return new PointF(x * rect.Width + rect.X, y * rect.Height + rect.Y);
	}

	public static bool IsClockwise(PointF[] points)
	{
		if (points.Length == 2)
		{
			float deltaX = points[1].X - points[0].X;
			return deltaX < 0f;
		}

		float area = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			if (i == points.Length - 1)
			{
				area += points[i].X * points[0].Y - points[0].X * points[i].Y;
			}
			else
			{
				area += points[i].X * points[i + 1].Y - points[i + 1].X * points[i].Y;
			}
		}
		return area < 0f;
	}

	public static bool IsClockwise(ArrayList points)
	{
		return IsClockwise((PointF[])points.ToArray(typeof(PointF)));
	}

	public static float Distance(PointF first, PointF second)
	{
		return (float)Math.Sqrt((double)(Square(first.X - second.X) + Square(first.Y - second.Y)));
	}

	public static bool IsWithinDistance(PointF first, PointF second, float distance)
	{
		return Distance(first, second) < distance;
	}

	public static bool AreEqual(PointF first, PointF second)
	{
		return Distance(first, second) < Tolerance;
	}

	public static bool AreEqual(float first, float second)
	{
		return Math.Abs(second - first) < Tolerance;
	}

	public static float Square(float value)
	{
		return value * value;
	}

#if LANVODEX_015_UNNAMED_COPIES // SumValues: called by no file; it sums the arc lengths of the quadratic 015 BezierSegment2.cs, which is not built (the built BezierSegment2 is 024 FilteredStreamWriter's cubic segment, without ArcLength)
	public static float SumValues(BezierSegment2[] segments)
	{
		float sum = 0f;
		for (int i = 0; i < segments.Length; i++)
		{
			sum += segments[i].ArcLength();
		}
		return sum;
	}
#endif

	public RectangleGeometry2()
	{
	}
}
