/// <summary>
/// Multiplies its two operand conditions, evaluating left then right against the same render
/// context; its text form joins both operands around a retrieved separator string.
/// </summary>
internal class ProductFunction : ActionBase
{
    public ProductFunction(Condition left, Condition right) : base(left, right)
    {
    }

    protected internal override double Evaluate(RenderContext3 context)
    {
        return this.GetLeft().Evaluate(context) * this.GetRight().Evaluate(context);
    }

    public override string ToString()
    {
        return this.GetLeft() + LanvoDex.Actions.PdfNamedAction.DecryptString("", 3) + this.GetRight();
    }
}
