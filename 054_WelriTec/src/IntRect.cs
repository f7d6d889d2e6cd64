/*
 * Stores a rectangle as four integer edges and converts it to and from System.Drawing Rectangle,
 * RectangleF and Size, deriving width and height as edge differences.
 */
using System.Drawing;
using WelriTec;

internal struct IntRect
{
	public int Left;

	public int Top;

	public int Right;

	public int Bottom;

	public IntRect(int left, int top, int right, int bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}

	/// <summary>
	/// Edges are not normalized, so IntRect(10, 20, 40, 60) gives Width 30 and Height 40, and
	/// swapped edges give negative values.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		return Right - Left;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Height()
	{
		return Bottom - Top;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Point TopLeft()
	{
		return new Point(Left, Top);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Size GetSize()
	{
		return new Size(Width(), Height());
	}

	public override string ToString()
	{
		int key = 17;
		return string.Format(BookmarkStart.b("", key), TopLeft(), this.GetSize());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static Rectangle ToRectangle(IntRect rect)
	{
		// FromLTRB derives width and height from the edges, so the result agrees with Width and
		// Height.
		return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static RectangleF ToRectangleF(IntRect rect)
	{
		return RectangleF.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
	}

	/// <summary>
	/// Gives the same result as GetSize, in static form.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static Size ToSize(IntRect rect)
	{
		return new Size(rect.Right - rect.Left, rect.Bottom - rect.Top);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static IntRect FromRectangle(Rectangle rect)
	{
		return new IntRect
		{
			Left = rect.Left,
			Right = rect.Right,
			Top = rect.Top,
			Bottom = rect.Bottom
		};
	}
}
