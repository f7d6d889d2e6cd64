using System;

/// <summary>
/// Stores the left, top, right and bottom edges of a rectangle.
/// </summary>
internal struct IntRectangle
{
    /// <summary>
    /// The left edge.
    /// </summary>
    public int Left;

    /// <summary>
    /// The top edge.
    /// </summary>
    public int Top;

    /// <summary>
    /// The right edge.
    /// </summary>
    public int Right;

    /// <summary>
    /// The bottom edge.
    /// </summary>
    public int Bottom;

    /// <summary>
    /// Initializes a new instance with the specified edge values.
    /// </summary>
    /// <param name="left">The left edge.</param>
    /// <param name="top">The top edge.</param>
    /// <param name="right">The right edge.</param>
    /// <param name="bottom">The bottom edge.</param>
    public IntRectangle(int left, int top, int right, int bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }

    /// <summary>
    /// Gets the width of the rectangle.
    /// </summary>
    public int GetWidth()
    {
        return Right - Left;
    }

    /// <summary>
    /// Gets the height of the rectangle.
    /// </summary>
    public int GetHeight()
    {
        return Bottom - Top;
    }

    /// <summary>
    /// Returns the upper-left corner of this rectangle.
    /// </summary>
    public System.Drawing.Point GetLocation()
    {
        return new System.Drawing.Point(Left, Top);
    }

    /// <summary>
    /// Returns the width and the height of this rectangle.
    /// </summary>
    public System.Drawing.Size GetSize()
    {
        return new System.Drawing.Size(GetWidth(), GetHeight());
    }

    /// <summary>
    /// Gets the current <see cref="System.String">System.String</see> object that represents this structure.
    /// </summary>
    /// <returns>The string expression.</returns>
    public override string ToString()
    {
        int id = 17;
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", id), new object[] { GetLocation(), GetSize() });
    }

    /// <summary>
    /// Converts the specified structure to a <see cref="System.Drawing.Rectangle">Rectangle</see> structure.
    /// </summary>
    public static System.Drawing.Rectangle ToRectangle(IntRectangle item)
    {
        return System.Drawing.Rectangle.FromLTRB(item.Left, item.Top, item.Right, item.Bottom);
    }

    /// <summary>
    /// Converts the specified structure to a <see cref="System.Drawing.RectangleF">System.Drawing.RectangleF</see> structure.
    /// </summary>
    public static System.Drawing.RectangleF ToRectangleF(IntRectangle item)
    {
        return System.Drawing.RectangleF.FromLTRB(item.Left, item.Top, item.Right, item.Bottom);
    }

    /// <summary>
    /// Converts the specified structure to a <see cref="System.Drawing.Size">System.Drawing.Size</see> structure.
    /// </summary>
    public static System.Drawing.Size ToSize(IntRectangle item)
    {
        return new System.Drawing.Size(item.Right - item.Left, item.Bottom - item.Top);
    }

    /// <summary>
    /// Converts the specified <see cref="System.Drawing.Rectangle">System.Drawing.Rectangle</see> structure to an edge rectangle.
    /// </summary>
    public static IntRectangle FromRectangle(System.Drawing.Rectangle item)
    {
        return new IntRectangle() { Left = item.Left, Right = item.Right, Top = item.Top, Bottom = item.Bottom };
    }
}
