/*
 * Holds a rectangle as four edge coordinates and derives width, height, location and size from
 * them, with implicit conversions to and from System.Drawing rectangles.
 */
using System;
using System.Drawing;

internal struct NativeRectangle
{
    // Members
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    // Constructor. Initialize everything
    public NativeRectangle(int left, int top, int right, int bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }
    // Properties
    public int Height
    {
        get
        {
            // Plain subtraction with no ordering check: edges (10, 20, 110, 70) give Height 50 and
            // Width 100, and a Bottom smaller than Top gives a negative height.
            return Bottom - Top;
        }
    }

    public int Width
    {
        get
        {
            return Right - Left;
        }
    }

    public Point Location
    {
        get
        {
            return new Point(Left, Top);
        }
    }

    public Size Size
    {
        get
        {
            return new Size(Width, Height);
        }
    }

    public override string ToString()
    {
        // Doubled braces print literal braces around the Location and Size text.
        return String.Format("{{Location={0},Size={1}}}", Location, Size);
    }
    //
    // Converting types
    //

    public static implicit operator Rectangle(NativeRectangle r)
    {
        return Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom);
    }

    public static implicit operator RectangleF(NativeRectangle r)
    {
        return RectangleF.FromLTRB(r.Left, r.Top, r.Right, r.Bottom);
    }

    public static implicit operator Size(NativeRectangle r)
    {
        return new Size(r.Right - r.Left, r.Bottom - r.Top);
    }

    /// <summary>
    /// Rectangle.Right and Bottom already add width and height to X and Y, so a round trip through
    /// the Rectangle conversion keeps all four edges.
    /// </summary>
    public static implicit operator NativeRectangle(Rectangle r)
    {
        return new NativeRectangle()
        {

            Left = r.Left,
            Right = r.Right,
            Top = r.Top, Bottom = r.Bottom
        };
    }
}
