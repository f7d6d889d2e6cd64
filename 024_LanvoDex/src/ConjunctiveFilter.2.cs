/// <summary>
/// Matches only when both operands evaluate true. The non-short-circuit &amp; evaluates both of
/// them, and Key concatenates their strings.
/// </summary>
internal class ConjunctiveFilter : BinaryChartFilter
{
    public ConjunctiveFilter(ChartFilterOperand left, ChartFilterOperand right)
        : base(left, right)
    {
    }

    internal override bool Matches(RenderFilterInput input)
    {
        return Left.Evaluate(input) & Right.Evaluate(input);
    }

    internal override string Key
    {
        get { return string.Concat(Left.ToString(), Right.ToString()); }
    }
}
