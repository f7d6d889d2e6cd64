/// <summary>
/// Returns true when the frame's bounds width is no greater than the base threshold converted to
/// points.
/// </summary>
internal class MinimumWidthFilter : LayoutFilterBase
{
    public MinimumWidthFilter(UnitValue first, UnitValue second) : base(first, second)
    {
    }

    public override bool IsWideEnough(Frame frame)
    {
        return (base.Threshold().ToPoints() >= frame.Bounds().Width);
    }
}
