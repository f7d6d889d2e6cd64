/// <summary>
/// Evaluates as the product of both operands' lrh values on the same source, and formats as the two
/// operands joined by a fixed separator.
/// </summary>
internal class ProductExpression : RangeOperand
{
    public ProductExpression(RangeSource A_0, RangeSource A_1) : base(A_0, A_1)
    {
    }

    protected internal override double Evaluate(ChartValueSource A_0)
    {
        return lrm().lrh(A_0) * lrn().lrh(A_0);
    }

    public override string Format()
    {
        return (lrm() + LanvoDex.Actions.PdfNamedAction.b(@".", 3) + lrn());
    }
}
