/*
 * Holds integer X and Y, unpacks them from one int and converts to and from System.Drawing points.
 */
using System.Drawing;

internal struct PackedPoint
{
    public int X;

    public int Y;

    public PackedPoint(int A_0, int A_1)
    {
        X = A_0;
        Y = A_1;
    }

    public PackedPoint(int A_0)
    {
        // e.g. 0x00030002 gives X 2 and Y 3; the shift keeps Y's sign.
        X = A_0 & 0xFFFF;
        Y = A_0 >> 16;
    }

    public static Point ToPoint(PackedPoint A_0)
    {
        return new Point(A_0.X, A_0.Y);
    }

    public static PointF ToPointF(PackedPoint A_0)
    {
        return new PointF(A_0.X, A_0.Y);
    }

    public static PackedPoint FromPoint(Point A_0)
    {
        return new PackedPoint(A_0.X, A_0.Y);
    }
}
