/// <summary>
/// Wraps an Angle, created by the constructor, and builds a new SolidPaint from its radians on
/// every CreatePaint call.
/// </summary>
internal class ResourceWrapper : PaintSource
{
    private Angle brush;

    public ResourceWrapper()
    {
        brush = new Angle();
    }

    public Angle GetBrush()
    {
        return brush;
    }

    public void SetBrush(Angle value)
    {
        brush = value;
    }

    public override PaintTarget CreatePaint()
    {
        return new SolidPaint(brush.GetRadians());
    }
}
