/// <summary>
/// Holds a single mutable PointF exposed through a read-write property.
/// </summary>
internal class AnchorPoint
{
    private System.Drawing.PointF anchor;

    public System.Drawing.PointF Anchor
    {
        get { return anchor; }
        set { anchor = value; }
    }
}
