/// <summary>
/// Filter condition that matches when the first operand's value equals the width of the element's
/// left bounds.
/// </summary>
internal class LeftWidthMatcher : ConditionBase, IFilter
{
    public LeftWidthMatcher(Operand first, Operand second)
        : base(first, second)
    {
    }

    public override bool Matches(LayoutElement element)
    {
        return GetFirst().GetValue() == element.GetLeftBounds().Width;
    }
}
