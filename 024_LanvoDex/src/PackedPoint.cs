/*
 * Holds an integer point, unpacks one from a 32-bit value, and converts to and from System.Drawing
 * points.
 */
using System.Drawing;

internal struct PackedPoint
{
    public int X;
    public int Y;

    public PackedPoint(int x, int y)
    {
        this.X = x;
        this.Y = y;
    }

    /// <summary>
    /// X takes the low 16 bits unsigned, while Y is the sign-extended high half: 0x0002FFFF gives X
    /// 65535 and Y 2, and -1 gives X 65535 and Y -1.
    /// </summary>
    public PackedPoint(int packed)
    {
        this.X = packed & 0xFFFF;
        this.Y = packed >> 16;
    }

    public static Point ToPoint(PackedPoint point)
    {
        return new Point(point.X, point.Y);
    }

    public static PointF ToPointF(PackedPoint point)
    {
        return new PointF((float)point.X, (float)point.Y);
    }

    public static PackedPoint FromPoint(Point point)
    {
        return new PackedPoint(point.X, point.Y);
    }
}
