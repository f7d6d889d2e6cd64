/// <summary>
/// Matches when the value, read as a number, is at most the viewport width.
/// </summary>
internal class WidthMaxCondition : WidthEqualCondition
{
    public WidthMaxCondition(CssTerm feature, CssTerm value)
        : base(feature, value)
    {
    }

    public override bool Evaluate(LayoutContext context)
    {
        return GetValue().ToNumber() <= context.GetViewportSize().Width;
    }
}
