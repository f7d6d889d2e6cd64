/// <summary>
/// Matches only when both conditions match. Right is checked only after Left matches, and ToString
/// joins the two with no separator.
/// </summary>
internal class CompositeCondition : BinaryConditionBase, ICondition
{
    public CompositeCondition(ICondition left, ICondition right)
    {
        Left = left;
        Right = right;
    }

    public override bool Evaluate(LayoutContext context)
    {
        if (!Left.IsMatch(context))
            return false;

        return Right.IsMatch(context);
    }

    public override string ToString()
    {
        return string.Concat(Left, "", Right);
    }
}
