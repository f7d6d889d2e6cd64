using System.Drawing;

/// <summary>
/// Stores signed 16-bit x- and y-coordinates.
/// </summary>
internal struct ShortPoint
{
    /// <summary>
    /// Represents the x-coordinate.
    /// </summary>
    public short X;

    /// <summary>
    /// Represents the y-coordinate.
    /// </summary>
    public short Y;

    /// <summary>
    /// Prepares a new instance from the specified coordinates.
    /// </summary>
    /// <param name="x">x-coordinate</param>
    /// <param name="y">y-coordinate</param>
    public ShortPoint(short x, short y)
    {
        X = x;
        Y= y;
    }

    /// <summary>
    /// Converts the specified structure to a <see cref="System.Drawing.Point">System.Drawing.Point</see> structure.
    /// </summary>
    public static System.Drawing.Point ToPoint(ShortPoint item)
    {
        return new System.Drawing.Point((int)item.X,(int)item.Y);
    }

    /// <summary>
    /// Converts the specified structure to a <see cref="System.Drawing.PointF">System.Drawing.PointF</see> structure.
    /// </summary>
    public static System.Drawing.PointF ToPointF(ShortPoint item)
    {
        return new System.Drawing.PointF((float)item.X,(float)item.Y);
    }

    /// <summary>
    /// Converts the specified <see cref="System.Drawing.Point">System.Drawing.Point</see> structure to a short point.
    /// </summary>
    public static ShortPoint FromPoint(System.Drawing.Point item)
    {
        return new ShortPoint((short)item.X,(short)item.Y);
    }

    /// <summary>
    /// Converts the specified <see cref="System.Drawing.PointF">System.Drawing.PointF</see> structure to a short point.
    /// </summary>
    public static ShortPoint FromPointF(System.Drawing.PointF item)
    {
        return new ShortPoint((short)item.X,(short)item.Y);
    }
};
