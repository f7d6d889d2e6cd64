/// <summary>
/// Matches only when the value, read as a number, equals the viewport width.
/// </summary>
internal class WidthEqualCondition : ConditionBase, ICondition
{
    public WidthEqualCondition(CssTerm feature, CssTerm value)
        : base(feature, value)
    {
    }

    public override bool Evaluate(LayoutContext context)
    {
        return GetValue().ToNumber() == context.GetViewportSize().Width;
    }
}
