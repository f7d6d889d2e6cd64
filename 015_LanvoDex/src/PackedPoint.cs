using System.Drawing;

/// <summary>
/// Stores integer x- and y-coordinates.
/// </summary>
internal struct PackedPoint
{
    public int X;
    public int Y;

    /// <summary>
    /// Prepares a new instance from the specified coordinates.
    /// </summary>
    /// <param name="x">x-coordinate</param>
    /// <param name="y">y-coordinate</param>
    public PackedPoint(int x, int y)
    {
        X = x;
        Y = y;
    }

    /// <summary>
    /// Prepares a new instance from the packed coordinates: LOWORD -&gt; x-coordinate, HIWORD -&gt; y-coordinate.
    /// </summary>
    /// <param name="xy">x-coordinate (LOWORD), y-coordinate (HIWORD)</param>
    public PackedPoint(int xy)
    {
        X=(xy&0xffff);        
        Y=(xy>>16);
    }

    /// <summary>
    /// Converts the specified structure to a <see cref="System.Drawing.Point">System.Drawing.Point</see> structure.
    /// </summary>
    public static System.Drawing.Point ToPoint(PackedPoint item)
    {
        return new System.Drawing.Point(item.X,item.Y);
    }

    /// <summary>
    /// Converts the specified structure to a <see cref="System.Drawing.PointF">System.Drawing.PointF</see> structure.
    /// </summary>
    public static System.Drawing.PointF ToPointF(PackedPoint item)
    {
        return new System.Drawing.PointF(item.X,item.Y);
    }

    /// <summary>
    /// Converts the specified <see cref="System.Drawing.Point">System.Drawing.Point</see> structure to a packed point.
    /// </summary>
    public static PackedPoint FromPoint(System.Drawing.Point item)
    {
        return new PackedPoint (item.X,item.Y);
    }
};
