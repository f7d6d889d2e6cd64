/// <summary>
/// A conjuction (AND) operation on right and left conditions.
/// </summary>
internal partial class AndCondition : MediaFeature, IRule
{
    public AndCondition(IRule left, IRule right)
    {
        leftCondition = left;
        rightCondition = right;
    }

    public override bool Evaluate(BoxGeometry features)
    {
        return leftCondition.Matches(features) && rightCondition.Matches(features);
    }

    public override string ToString()
    {
        return leftCondition + " & " + rightCondition;
    }
}
