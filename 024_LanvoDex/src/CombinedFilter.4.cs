/// <summary>
/// Matches a target only when both the left and right expressions match; the non-short-circuit
/// &amp; always evaluates both sides, and the description joins both descriptions.
/// </summary>
internal class CombinedFilter : FilterBase
{
    public CombinedFilter(FilterExpression left, FilterExpression right)
        : base(left, right)
    {
    }

    internal override bool Matches(FilterTarget target)
    {
        return Left.IsMatch(target) & Right.IsMatch(target);
    }

    internal override string Description
    {
        get { return string.Concat(Left.ToString(), Right.ToString()); }
    }
}
