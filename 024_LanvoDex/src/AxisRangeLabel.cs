/// <summary>
/// Range between two axis values
/// </summary>
internal class AxisRangeLabel : AxisRangeBase
{
    public AxisRangeLabel(AxisBase first, AxisBase second)
        : base(first, second)
    {
    }

    protected internal override double GetRangeWidth(DataPointInfo point)
    {
        // Negative whenever the right operand evaluates higher than the left.
        return LeftOperand.Evaluate(point) - RightOperand.Evaluate(point);
    }

    public override string FormatRange()
    {
        // Joins the string forms of both operands with an empty separator.
        return string.Concat(LeftOperand, "", RightOperand);
    }
}
