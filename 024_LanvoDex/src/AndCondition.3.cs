/// <summary>
/// Combines two conditions so a target matches only when both do; Describe joins the two
/// descriptions.
/// </summary>
internal class AndCondition : CompositeCondition
{
    /// <inheritdoc />
    public AndCondition(ConditionBase first, ConditionBase second)
        : base(first, second)
    {
    }

    /// <inheritdoc />
    internal override bool Matches(MatchTarget target)
    {
        // The non-short-circuit & always evaluates both conditions.
        return First().IsMatch(target) & Second().IsMatch(target);
    }

    internal override string Describe()
    {
        return First().ToString() + Second().ToString();
    }
}
