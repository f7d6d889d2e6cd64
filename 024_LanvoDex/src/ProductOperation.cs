/// <summary>
/// Multiplies the values both operands yield for the same context; Describe joins the two operands
/// with a string from PdfNamedAction.b between them.
/// </summary>
internal class ProductOperation : BinaryOperation
{
	public ProductOperation(Operand operand1, Operand operand2)
		: base(operand1, operand2)
	{
	}

	protected internal override double Evaluate(EvaluationContext context)
	{
		return lsd().lrx(context) * lse().lrx(context);
	}

	public override string Describe()
	{
		return this.lsd() + LanvoDex.Actions.PdfNamedAction.b("", 14) + this.lse();
	}
}
