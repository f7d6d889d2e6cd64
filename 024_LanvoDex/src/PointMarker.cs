internal partial class PointMarker
{
    /// <summary>
    /// Set once by the constructor and only read afterwards; Position and Offset return the stored
    /// values unchanged.
    /// </summary>
    private System.Drawing.PointF position;

    private float offset;

    internal PointMarker(System.Drawing.PointF point, float markerOffset)
        : base()
    {
        this.position = point;
        this.offset = markerOffset;
    }

    internal System.Drawing.PointF Position()
    {
        return this.position;
    }

    internal float Offset()
    {
        return this.offset;
    }
}
