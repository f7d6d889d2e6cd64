/*
 * Holds a rectangle as its left, top, right and bottom edges and converts it to and from the
 * System.Drawing Point, Size, Rectangle and RectangleF types.
 */
using System.Drawing;
using LanvoDex.Actions;

internal struct IntRect2
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    public IntRect2(int left, int top, int right, int bottom)
    {
        this.Left = left;
        this.Top = top;
        this.Right = right;
        this.Bottom = bottom;
    }

    /// <summary>
    /// Width and height are plain differences with no normalizing, so Right below Left gives a
    /// negative width; Left 10 and Right 30 give 20.
    /// </summary>
    public int GetWidth()
    {
        return this.Right - this.Left;
    }

    public int GetHeight()
    {
        return this.Bottom - this.Top;
    }

    public Point GetLocation()
    {
        return new Point(this.Left, this.Top);
    }

    public Size GetSize()
    {
        return new Size(this.GetWidth(), this.GetHeight());
    }

    public override string ToString()
    {
        return string.Format(PdfNamedAction.b("", 3), this.GetLocation(), this.GetSize());
    }

    public static Rectangle ToRectangle(IntRect2 rect)
    {
        return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
    }

    public static RectangleF ToRectangleF(IntRect2 rect)
    {
        return RectangleF.FromLTRB((float)rect.Left, (float)rect.Top, (float)rect.Right, (float)rect.Bottom);
    }

    public static Size ToSize(IntRect2 rect)
    {
        return new Size(rect.Right - rect.Left, rect.Bottom - rect.Top);
    }

    /// <summary>
    /// Rectangle.Right and Bottom equal X + Width and Y + Height, so a round trip through
    /// ToRectangle keeps all four edges.
    /// </summary>
    public static IntRect2 FromRectangle(Rectangle rect)
    {
        return new IntRect2 { Left = rect.Left, Right = rect.Right, Top = rect.Top, Bottom = rect.Bottom };
    }
}
