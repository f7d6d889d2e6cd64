/*
 * Holds a rectangle as integer left, top, right and bottom edges and converts it to and from
 * System.Drawing rectangles; width and height come from subtracting opposite edges.
 */
using System.Drawing;

internal struct Bounds2
{
	public int Left;

	public int Top;

	public int Right;

	public int Bottom;

	public Bounds2(int left, int top, int right, int bottom)
	{
		this.Left = left;
		this.Top = top;
		this.Right = right;
		this.Bottom = bottom;
	}

	public int Width
	{
		get
		{
			// Example: Left 10 and Right 30 give 20; a Right smaller than Left gives a negative
			// width.
			return this.Right - this.Left;
		}
	}

	public int Height
	{
		get
		{
			return this.Bottom - this.Top;
		}
	}

	public Point Location
	{
		get
		{
			return new Point(this.Left, this.Top);
		}
	}

	public Size Size
	{
		get
		{
			return new Size(this.Width, this.Height);
		}
	}

	public override string ToString()
	{
		// Formats as location then size, for example Left 1, Top 2, Right 4, Bottom 6 gives
		// "[{X=1,Y=2}:{Width=3, Height=4}]".
		return string.Format("[{0}:{1}]", this.Location, this.Size);
	}

	public static Rectangle ToRectangle(Bounds2 bounds)
	{
		return Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
	}

	public static RectangleF ToRectangleF(Bounds2 bounds)
	{
		return RectangleF.FromLTRB((float)bounds.Left, (float)bounds.Top, (float)bounds.Right, (float)bounds.Bottom);
	}

	public static explicit operator Size(Bounds2 bounds)
	{
		return new Size(bounds.Right - bounds.Left, bounds.Bottom - bounds.Top);
	}

	public static implicit operator Bounds2(Rectangle rectangle)
	{
		// Rectangle.Right and Bottom already include the width and height, so ToRectangle turns
		// this back into the same edges.
		return new Bounds2
		{
			Left = rectangle.Left,
			Right = rectangle.Right,
			Top = rectangle.Top,
			Bottom = rectangle.Bottom
		};
	}
}
