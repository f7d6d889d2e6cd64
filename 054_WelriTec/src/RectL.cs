/*
 * Stores an integer rectangle by its four edges and converts it to and from the System.Drawing
 * Point, Size, Rectangle and RectangleF types. Width and height are derived as Right − Left and
 * Bottom − Top, so they go negative when edges are reversed.
 */
using WelriTec;
using System.Drawing;

internal struct RectL
{
    // Fields
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    // Methods
    public RectL(int left, int top, int right, int bottom)
    {
        this.Left = left;
        this.Top = top;
        this.Right = right;
        this.Bottom = bottom;
    }

    public override string ToString()
    {
        return string.Format(BookmarkStart.b(0xaa9, false), this.GetLocation(), this.GetSize());
    }

    // Properties
    public int GetWidth()
    {
        // Example: (10, 20, 50, 80) gives width 40 and height 60.
        return (this.Right - this.Left);
    }

    public int GetHeight()
    {
        return (this.Bottom - this.Top);
    }

    public Point GetLocation()
    {
        return new Point(this.Left, this.Top);
    }

    public Size GetSize()
    {
        return new Size(this.GetWidth(), this.GetHeight());
    }

    public static Rectangle ToRectangle(RectL rect)
    {
        // FromLTRB takes edges, so the result has the same width and height as GetWidth and
        // GetHeight.
        return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
    }

    public static RectangleF ToRectangleF(RectL rect)
    {
        return RectangleF.FromLTRB((float) rect.Left, (float) rect.Top, (float) rect.Right, (float) rect.Bottom);
    }

    public static Size ToSize(RectL rect)
    {
        return new Size(rect.Right - rect.Left, rect.Bottom - rect.Top);
    }

    public static RectL FromRectangle(Rectangle rect)
    {
        // Rectangle's Right and Bottom are X + Width and Y + Height, so converting back with
        // ToRectangle keeps all four edges.
        return new RectL { Left = rect.Left, Right = rect.Right, Top = rect.Top, Bottom = rect.Bottom };
    }
}
