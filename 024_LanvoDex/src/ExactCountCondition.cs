/// <summary>
/// Compares the context's counter with an expected count. The two-argument constructor throws
/// ParseException for a negative count. A count of zero, which the name-only constructor sets,
/// matches any counter value above zero rather than exactly zero.
/// </summary>
internal class ExactCountCondition : CountConditionBase, ISelectorCondition
{
    public ExactCountCondition(CssTokenReader name, CssTokenReader value)
        : base(name, value)
    {
        if (this.GetExpectedCount() < 0)
        {
            throw new ParseException(value);
        }
    }

    public ExactCountCondition(CssTokenReader name)
        : base(name, 0)
    { }

    public override bool Matches(EvaluationContext context)
    {
        if (this.GetExpectedCount() == 0)
        {
            return context.GetCounter().GetValue() > this.GetExpectedCount();
        }
        return context.GetCounter().GetValue() == this.GetExpectedCount();
    }
}
