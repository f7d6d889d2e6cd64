/// <summary>
/// Matches when the parent's width is no greater than the term's numeric value.
/// </summary>
internal class ParentWidthAtLeastCondition : ParentWidthConditionBase
{
    public ParentWidthAtLeastCondition(CssTerm first, CssTerm second) : base(first, second)
    {
    }

    public override bool IsMatch(ComponentStream stream)
    {
        return this.GetValue().ToNumber() >= stream.GetParentSize().Width;
    }
}
