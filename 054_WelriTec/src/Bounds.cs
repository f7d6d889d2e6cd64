/*
 * Holds a rectangle as four edge coordinates in sequential layout so it can be passed to native
 * code, and converts it to and from System.Drawing types. Width and Height are derived from the
 * edges, Size combines them, and ToString joins Location and Size.
 */
using System.Drawing;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct Bounds
{
   public int Left;
   public int Top;
   public int Right;
   public int Bottom;
   public Bounds(int left, int top, int right, int bottom)
   {
      Left = left;
      Top = top;
      Right = right;
      Bottom = bottom;
   }
   
   public int Width()
	{
		// The width is measured between the edges, so Left 10 and Right 30 give 20, and the result
		// is negative if Right is less than Left.
		return this.Right - this.Left;
	}
   
   public int Height()
	{
		return this.Bottom - this.Top;
	}
   
   public Point Location()
	{
		return new Point(this.Left, this.Top);
	}
   
   public Size Size()
	{
		return new Size(this.Width(), this.Height());
	}
   
   public override string ToString()
	{
		return string.Format("{0}x{1}", this.Location(), this.Size());
	}
   
   public static Rectangle ToRectangle(Bounds bounds)
	{
		return Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
	}
   
   public static RectangleF ToRectangleF(Bounds bounds)
	{
		return RectangleF.FromLTRB((float)bounds.Left, (float)bounds.Top, (float)bounds.Right, (float)bounds.Bottom);
	}
   
   public static Size ToSize(Bounds bounds)
	{
		return new Size(bounds.Right - bounds.Left, bounds.Bottom - bounds.Top);
	}
   
   public static Bounds FromRectangle(Rectangle rectangle)
	{
		// Rectangle.Right and Bottom equal X plus Width and Y plus Height, so a round trip through
		// ToRectangle gives back the same four edges.
		return new Bounds{Left = rectangle.Left,
                          Right = rectangle.Right, 
                          Top = rectangle.Top,
                          Bottom = rectangle.Bottom};
	}
}
