/*
 * Grows a RectangleF in place until it contains a point, one axis at a time, and leaves it
 * unchanged when the coordinate is already inside.
 */
using System.Drawing;

internal struct RectangleGrowth
{
	public static void ExpandToPoint(ref RectangleF rect, PointF point)
	{
		ExpandHorizontal(ref rect, point.X);
		ExpandVertical(ref rect, point.Y);
	}

	public static void ExpandHorizontal(ref RectangleF rect, float value)
	{
		if (value < rect.X)
		{
			// Width is taken from the old Right before X moves; e.g. X=10, Width=5 and value 4
			// give Width 11 and X 4.
			rect.Width = rect.Right - value;
			rect.X = value;
		}
		else if (value > rect.Right)
		{
			rect.Width = value - rect.X;
		}
	}

	public static void ExpandVertical(ref RectangleF rect, float value)
	{
		if (value < rect.Y)
		{
			rect.Height = rect.Bottom - value;
			rect.Y = value;
		}
		else if (value > rect.Bottom)
		{
			rect.Height = value - rect.Y;
		}
	}
}
