/// <summary>
/// Matches a target only when both operands evaluate true; non-short-circuit &amp; runs both
/// evaluations every time, and the label joins both operands' text.
/// </summary>
internal class CombinedCondition : ConditionPair
{
    public CombinedCondition(ConditionOperand first, ConditionOperand second)
        : base(first, second)
    {
    }

    internal override bool Matches(SelectorTarget target)
    {
        return First.Evaluate(target) & Second.Evaluate(target);
    }

    internal override string Label
    {
        get { return string.Concat(First.ToString(), Second.ToString()); }
    }
}
