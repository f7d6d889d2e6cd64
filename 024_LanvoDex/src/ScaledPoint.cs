/*
 * Read-only pair of a point and a float scale, both fixed when the object is constructed.
 */
using System.Drawing;
internal class ScaledPoint
{
    private PointF origin;
    internal PointF Origin
    {
        get { return origin; }
    }
    private float scale;
    internal float Scale
    {
        get { return scale; }
    }
    internal ScaledPoint(PointF origin, float scale)
    {
        this.origin = origin;
        this.scale = scale;
    }
}
