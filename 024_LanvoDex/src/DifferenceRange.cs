/// <summary>
/// Evaluates to the left operand's lrx(context) minus the right's, and prints as the left operand,
/// a string from PdfNamedAction.b, then the right operand.
/// </summary>
internal class DifferenceRange : BinaryOperation
{
    public DifferenceRange(Operand left, Operand right) : base(left, right)
    {
    }
    protected internal override double __nd4735e3a265e16eee03f5971(EvaluationContext context)
    {
        return this.lsd().lrx(context) - this.lse().lrx(context);
    }
    public override string __nd4735e3a265e16eee03f5971()
    {
        int key = 12;
        return string.Concat(this.lsd(), LanvoDex.Actions.PdfNamedAction.b("1", key), this.lse());
    }
}
