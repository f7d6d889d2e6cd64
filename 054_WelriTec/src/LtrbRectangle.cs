/*
 * Holds a rectangle as four int edges and derives width, height, location and size from them, with
 * static conversions to and from System.Drawing rectangles.
 */
#region Using
using System.Drawing;
#endregion Using
internal struct LtrbRectangle
{
    public int Left,
               Top,
               Right,
               Bottom;
    public LtrbRectangle(int A_0, int A_1, int A_2, int A_3)
    {
        Left = A_0;
        Top = A_1;
        Right = A_2;
        Bottom = A_3;
    }
    /// <summary>
    /// No ordering of the edges is enforced, so Left 30 and Right 10 give a width of -20.
    /// </summary>
    public int GetWidth()
    {
        return Right - Left;
    }
    public int GetHeight()
    {
        return Bottom - Top;
    }
    public Point GetLocation()
    {
        return new Point(Left, Top);
    }
    public Size GetSize()
    {
        return new Size(GetWidth(), GetHeight());
    }
    public override string ToString()
    {
        // The doubled braces print literal braces around the location and size text.
        return string.Format("{{Location={0}, Size={1}}}", GetLocation(), GetSize());
    }
    public static Rectangle ToRectangle(LtrbRectangle A_0)
    {
        return Rectangle.FromLTRB(A_0.Left, A_0.Top, A_0.Right, A_0.Bottom);
    }
    public static RectangleF ToRectangleF(LtrbRectangle A_0)
    {
        return RectangleF.FromLTRB(A_0.Left, A_0.Top, A_0.Right, A_0.Bottom);
    }
    public static Size ToSize(LtrbRectangle A_0)
    {
        return new Size(A_0.Right - A_0.Left, A_0.Bottom - A_0.Top);
    }
    public static LtrbRectangle FromRectangle(Rectangle A_0)
    {
        // Rectangle.Right and Bottom equal X+Width and Y+Height, so ToRectangle of this result
        // returns the original rectangle.
        return new LtrbRectangle
        {
            Left = A_0.Left,
            Right = A_0.Right,
            Top = A_0.Top,
            Bottom = A_0.Bottom
        };
    }
}
