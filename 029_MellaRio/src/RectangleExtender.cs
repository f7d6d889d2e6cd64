/*
 * Grows a rectangle in place just enough to cover a point, moving only the edge the point lies
 * beyond. For example, X 10 and width 5 with x 4 become X 4 and width 11.
 */
using System.Drawing;

internal struct RectangleExtender
{
	public static void IncludePoint(ref RectangleF rect, PointF point)
	{
		IncludeX(ref rect, point.X);
		IncludeY(ref rect, point.Y);
	}

	public static void IncludeX(ref RectangleF rect, float x)
	{
		if (x < rect.X)
		{
			rect.Width = rect.Right - x;
			rect.X = x;
			return;
		}
		if (x > rect.Right)
		{
			rect.Width = x - rect.X;
		}
	}

	public static void IncludeY(ref RectangleF rect, float y)
	{
		if (y < rect.Y)
		{
			rect.Height = rect.Bottom - y;
			rect.Y = y;
			return;
		}
		if (y > rect.Bottom)
		{
			rect.Height = y - rect.Y;
		}
	}
}
