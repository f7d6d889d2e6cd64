/// <summary>
/// Binary node that multiplies both operands' results in the same context, and describes itself by
/// joining the operands around the PdfNamedAction.b string.
/// </summary>
internal class ProductOperation : BinaryOperationBase
{
	public ProductOperation(Operand left, Operand right)
		: base(left, right)
	{
	}
	protected internal override double Evaluate(EvaluationContext context)
	{
		return lqw().lqr(context) * lqx().lqr(context);
	}
	public override string Describe()
	{
		int symbolKey = 18;
		return lqw() + LanvoDex.Actions.PdfNamedAction.b("", symbolKey) + lqx();
	}
}
