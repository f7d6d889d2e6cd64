/// <summary>
/// Accepts a shape only when its bounds width fits the container's available width, equal widths
/// included.
/// </summary>
internal class WidthFitRule : LayoutRuleBase
{
    public WidthFitRule(CssToken first, CssToken second)
        : base(first, second)
    {
    }

    public override bool Accepts(IShape shape)
    {
        return Container.AvailableWidth >= shape.Bounds.Width;
    }
}
