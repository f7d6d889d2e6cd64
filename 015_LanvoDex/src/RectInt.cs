/*
 * Integer rectangle stored as four edges, with width, height, location and size derived from them.
 * Static helpers convert to and from System.Drawing Rectangle, RectangleF and Size, keeping the
 * edge values unchanged.
 */
using System.Drawing;

internal struct RectInt
{
	public int Left;

	public int Top;

	public int Right;

	public int Bottom;

	public RectInt(int left, int top, int right, int bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}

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
	public Point Location()
	{
		return new Point(Left, Top);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Size Size()
	{
		return new Size(Width(), Height());
	}

	public override string ToString()
	{
		// Uses the stored format string, with the top-left point and the size as its two
		// arguments.
		return string.Format(new UserDefinedSource.ᜄ.ᜀ(5901).ToString(), Location(), this.Size());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static Rectangle ToRectangle(RectInt rect)
	{
		return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static RectangleF ToRectangleF(RectInt rect)
	{
		return RectangleF.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static Size ToSize(RectInt rect)
	{
		// Gives the same result as Size(), computed directly from the edges.
		return new Size(rect.Right - rect.Left, rect.Bottom - rect.Top);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static RectInt FromRectangle(Rectangle rect)
	{
		return new RectInt
		{
			Left = rect.Left,
			Right = rect.Right,
			Top = rect.Top,
			Bottom = rect.Bottom
		};
	}
}
