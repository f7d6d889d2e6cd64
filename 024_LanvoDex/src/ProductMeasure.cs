/// <summary>
/// Product of two measure operands.
/// </summary>
internal class ProductMeasure : MeasureBase
{
    public ProductMeasure(MeasureOperand left, MeasureOperand right)
        : base(left, right)
    {
    }

    protected internal override double Measure(MeasureContext context)
    {
        // Both operands are measured against the same context. IEEE rules apply, so NaN in either
        // side gives NaN.
        return Left.Measure(context) * Right.Measure(context);
    }

    public override string Describe()
    {
        // string.Concat treats a null operand as empty, so a missing side just drops out.
        return string.Concat(Left, "", Right);
    }
}
