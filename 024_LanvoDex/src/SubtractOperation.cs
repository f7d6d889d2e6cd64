/// <summary>
/// A binary formula node: GetDifference evaluates lqw() then lqx() in the same context and returns
/// the first minus the second. ToFormulaString joins both operands around the PdfNamedAction.b
/// string.
/// </summary>
internal class SubtractOperation : BinaryOperationBase
{
    public SubtractOperation(Operand left, Operand right) : base(left, right)
    {
    }

    protected internal override double GetDifference(EvaluationContext context)
    {
        return lqw().lqr(context) - lqx().lqr(context);
    }

    public override string ToFormulaString()
    {
        return lqw() + LanvoDex.Actions.PdfNamedAction.b("", 14) + lqx();
    }
}
