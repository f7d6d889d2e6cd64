/// <summary>
/// Stores two BezierSegment2 arrays, called segments and fragments, together with an origin point
/// and active, locked and hidden flags, each behind a paired getter and setter method with no
/// checks or side effects. The arrays are kept by reference, so changes made through a returned
/// array are seen by every holder of it; unset arrays are null and unset flags are false.
/// </summary>
internal class ShapeStyle
{
    private BezierSegment2[] segments;
    private BezierSegment2[] fragments;
    private bool isActive;
    private bool isLocked;
    private System.Drawing.PointF origin;
    private bool isHidden;

    internal BezierSegment2[] Segments()
    {
        return this.segments;
    }

    internal void Segments(BezierSegment2[] value)
    {
        this.segments = value;
    }

    internal BezierSegment2[] Fragments()
    {
        return this.fragments;
    }

    internal void Fragments(BezierSegment2[] value)
    {
        this.fragments = value;
    }

    internal bool IsActive()
    {
        return this.isActive;
    }

    internal void IsActive(bool value)
    {
        this.isActive = value;
    }

    internal bool IsLocked()
    {
        return this.isLocked;
    }

    internal void IsLocked(bool value)
    {
        this.isLocked = value;
    }

    internal System.Drawing.PointF Origin()
    {
        return this.origin;
    }

    internal void Origin(System.Drawing.PointF value)
    {
        this.origin = value;
    }

    internal bool IsHidden()
    {
        return this.isHidden;
    }

    internal void IsHidden(bool value)
    {
        this.isHidden = value;
    }
}
