/// <summary>
/// Checks the context counter. The feature-only constructor sets an expected count of zero, which
/// means any positive count. Any other expected count must match exactly, and negative ones throw.
/// </summary>
internal class CountCondition : CountConditionBase, ICondition
{
    public CountCondition(CssValue3 feature, CssValue3 value) : base(feature, value)
    {
        if (GetExpectedCount() < 0)
        {
            throw new CssParseException(value);
        }
    }

    public CountCondition(CssValue3 feature) : base(feature, 0) { }

    public override bool Evaluate(RenderContext2 context)
    {
        if (GetExpectedCount() == 0)
        {
            return context.GetCounter().GetCount() > GetExpectedCount();
        }
        return context.GetCounter().GetCount() == GetExpectedCount();
    }
}
