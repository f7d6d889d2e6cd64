/// <summary>
/// Binary expression node that multiplies the values of its two operand expressions and joins their
/// text forms around a separator string.
/// </summary>
internal class SubtractExpression : MeasureBase
{
    public SubtractExpression(Expression A_0, Expression A_1)
        : base(A_0, A_1)
    {
    }

    protected internal override double ComputeProduct(EvaluationContext A_0)
    {
        // Both operands are evaluated against the same context, and the two values are multiplied.
        return mep().Evaluate(A_0) * meq().Evaluate(A_0);
    }

    public override string ToString()
    {
        int num = 2;
        return mep() + LanvoDex.Actions.PdfNamedAction.b("", num) + meq();
    }
}
