/// <summary>
/// Matches an item only when both wrapped conditions match, testing the right one only after the
/// left one succeeds; ToString concatenates their texts.
/// </summary>
internal class AndCondition : BinaryCondition, ICondition
{
    public AndCondition(ICondition left, ICondition right)
    {
        Left = left;
        Right = right;
    }

    public override bool Matches(LayoutItem item)
    {
        if (Left.Matches(item))
        {
            return Right.Matches(item);
        }

        return false;
    }

    public override string ToString()
    {
        return string.Concat(Left, "", Right);
    }
}
