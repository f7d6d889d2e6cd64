/// <summary>
/// Combines two conditions: Evaluate is true only when both match the same context, and right is
/// skipped when left fails.
/// </summary>
internal class AndCondition : CompositeConditionBase, ICondition
{
    public AndCondition(ICondition left, ICondition right)
    {
        this.left = left;
        this.right = right;
    }

    public override bool Evaluate(RenderContext2 context)
    {
        return left.Matches(context) && right.Matches(context);
    }

    public override string ToString()
    {
        return string.Concat(left, "", right);
    }
}
