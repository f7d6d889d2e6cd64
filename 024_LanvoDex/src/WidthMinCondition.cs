/// <summary>
/// Matches when the value, read as a number, is at least the viewport width.
/// </summary>
internal class WidthMinCondition : WidthEqualCondition
{
    public WidthMinCondition(CssTerm feature, CssTerm value)
        : base(feature, value)
    {
    }

    public override bool Evaluate(LayoutContext context)
    {
        return GetValue().ToNumber() >= context.GetViewportSize().Width;
    }
}
