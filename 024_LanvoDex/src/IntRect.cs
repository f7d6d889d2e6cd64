/*
 * A mutable value type that stores a rectangle as its four edges rather than as an origin and
 * size. Width and height are derived as Right minus Left and Bottom minus Top. Static helpers
 * convert to and from System.Drawing rectangles and sizes.
 */
using System.Drawing;

internal struct IntRect
{
    #region Fields (4) 

    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    #endregion Fields 

    #region Constructors (1) 

    public IntRect(int left, int top, int right, int bottom)
    {
        this.Left = left;
        this.Top = top;
        this.Right = right;
        this.Bottom = bottom;
    }


    #endregion Constructors 

    #region Properties (4) 

    /// <summary>
    /// Nothing keeps Bottom at or above Top, so inverted edges give a negative height.
    /// </summary>
    public int Height()
    {
        return Bottom - Top;
    }

    public Point Location()
    {
        return new Point(Left, Top);
    }

    public Size Size()
    {
        return new Size(this.Width(), Height());
    }

    public int Width()
    {
        return Right - Left;
    }

    #endregion Properties 

    #region Methods (5) 

    public override string ToString()
    {
        return string.Format("{{Left={0}, Size={1}}}", Location(), Size());
    }

    public static Rectangle ToRectangle(IntRect rect)
    {
        // FromLTRB rebuilds the size from the edges: edges (10, 20, 30, 50) become a Rectangle at
        // (10, 20) with size 20 by 30.
        return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
    }

    public static RectangleF ToRectangleF(IntRect rect)
    {
        return RectangleF.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
    }

    public static Size ToSize(IntRect rect)
    {
        return new Size(rect.Right - rect.Left, rect.Bottom - rect.Top);
    }

    /// <summary>
    /// Rectangle.Right and Bottom are X plus Width and Y plus Height, so the edges copy back
    /// unchanged.
    /// </summary>
    public static IntRect FromRectangle(Rectangle rect)
    {
        return new IntRect()
        {
            Left = rect.Left,
            Right = rect.Right,
            Top = rect.Top,
            Bottom = rect.Bottom
        };
    }

    #endregion Methods 
}
