/*
 * Stores a path length and a current offset behind virtual members: the constructor ignores its
 * path and sets both to 0, GetSegmentLength ignores its position and, like GetTotalLength, returns
 * that length, GetPointAt returns the default point, and the offset is stored and returned
 * unchanged.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathMeasure
{
    private float length;

    private float offset;

    public virtual float GetSegmentLength(float position)
    {
        return length;
    }

    public PathMeasure(GraphicsPath path)
    {
        length = 0f;
        offset = 0f;
    }

    public virtual float GetTotalLength()
    {
        return length;
    }

    public virtual PointF GetPointAt(float distance)
    {
        return default(PointF);
    }

    public virtual void SetCurrentOffset(float value)
    {
        offset = value;
    }

    public virtual float GetCurrentOffset()
    {
        return offset;
    }
}
