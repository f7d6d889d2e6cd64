/*
 * An integer rectangle stored as four edges, which converts to System.Drawing rectangles and
 * sizes. The size is computed from the edges each time.
 */
#region Using directives

using System.Drawing;
using LanvoDex.Actions;

#endregion

internal struct IntRectangle
{
	public int Left;
	public int Top;
	public int Right;
	public int Bottom;

	/// <param name="left">The left.</param>
	/// <param name="top">The top.</param>
	/// <param name="right">The right.</param>
	/// <param name="bottom">The bottom.</param>
	public IntRectangle(int left, int top, int right, int bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}

	/// <summary>
	/// The result is negative when Right is less than Left. Height behaves the same way.
	/// </summary>
	public int Width()
	{
		return Right - Left;
	}

	public int Height()
	{
		return Bottom - Top;
	}

	public Point Location()
	{
		return new Point(Left, Top);
	}

	public Size Dimensions()
	{
		return new Size(Width(), Height());
	}

	public override string ToString()
	{
		int a = 15;
		return string.Format(PdfNamedAction.DecryptString("āĊŊĐıĒŋ͙‴ͯͳͳ͵ͳ′’", a), Location(), Dimensions());
	}

	public static Rectangle ToRectangle(IntRectangle rect)
	{
		return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
	}

	public static RectangleF ToRectangleF(IntRectangle rect)
	{
		return RectangleF.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
	}

	public static Size ToSize(IntRectangle rect)
	{
		return new Size(rect.Right - rect.Left, rect.Bottom - rect.Top);
	}

	/// <summary>
	/// Rectangle.Right and Bottom are X plus Width and Y plus Height, so the edges carry over
	/// directly and the size is kept.
	/// </summary>
	public static IntRectangle FromRectangle(Rectangle rect)
	{
		return new IntRectangle
		{
			Left = rect.Left,
			Top = rect.Top,
			Right = rect.Right,
			Bottom = rect.Bottom
		};
	}
}
