/*
 * Tracks a total length and an end offset for a path. The end offset is stored and returned
 * exactly as set, while LengthAt and TotalLength return the stored total and PointAt returns a
 * default point.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathPosition
{
    private float totalLength;

    private float endOffset;

    public PathPosition(GraphicsPath A_0)
    {
        this.totalLength = 0f;
        this.endOffset = 0f;
    }

    public virtual float LengthAt(float A_0)
    {
        return this.totalLength;
    }

    public virtual float TotalLength()
    {
        return this.totalLength;
    }

    public virtual PointF PointAt(float A_0)
    {
        return default(PointF);
    }

    public virtual void SetEndOffset(float A_0)
    {
        this.endOffset = A_0;
    }

    public virtual float EndOffset()
    {
        return this.endOffset;
    }
}
