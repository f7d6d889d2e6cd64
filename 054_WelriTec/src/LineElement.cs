/*
 * Adds a start point and an end point to the base element, stored as plain fields that the setters
 * do not check against Bounds.
 */
using System.Drawing;

internal class LineElement : LayoutElement2
{
    private PointF startPoint;
    private PointF endPoint;

    internal PointF StartPoint
    {
        get
        {
            return startPoint;
        }
        set
        {
            startPoint = value;
        }
    }

    internal PointF EndPoint
    {
        get
        {
            return endPoint;
        }
        set
        {
            endPoint = value;
        }
    }
}
