/// <summary>
/// Combines two conditions so a stream matches only when both do; the second is evaluated only
/// after the first succeeds, and ToString joins both around a separator string looked up by key.
/// </summary>
internal class AndCondition : CompositeConditionBase, ICondition
{
    public AndCondition(ICondition first, ICondition second)
    {
        this.first = first;
        this.second = second;
    }

    public override bool IsMatch(ComponentStream stream)
    {
        if (first.Evaluate(stream))
        {
            return second.Evaluate(stream);
        }
        return false;
    }

    public override string ToString()
    {
        int key = 4;
        return string.Concat(first, LanvoDex.Actions.PdfNamedAction.GetString("", key), second);
    }
}
