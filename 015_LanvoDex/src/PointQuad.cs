/*
 * Stores four corner points as a mutable value type. Because it is a struct, each copy is
 * independent, and a default instance has all four corners at the origin.
 */
using System.Drawing;

internal struct PointQuad
{
    private PointF topLeft;
    private PointF topRight;
    private PointF bottomLeft;
    private PointF bottomRight;

    public PointF TopLeft
    {
        get { return topLeft; }
        set { topLeft = value; }
    }

    public PointF TopRight
    {
        get { return topRight; }
        set { topRight = value; }
    }

    public PointF BottomLeft
    {
        get { return bottomLeft; }
        set { bottomLeft = value; }
    }

    public PointF BottomRight
    {
        get { return bottomRight; }
        set { bottomRight = value; }
    }
}
