/// <summary>
/// Evaluates to the left operand minus the right, with both evaluated against the same context; the
/// key joins both operands around a PdfNamedAction.b string.
/// </summary>
internal class MinusExpression : BinaryExpressionBase
{
	public MinusExpression(IExpressionOperand left, IExpressionOperand right)
		: base(left, right)
	{
	}

	protected internal override double Evaluate(IExpressionContext context)
	{
		return Left.Evaluate(context) - Right.Evaluate(context);
	}

	public override string GetKey()
	{
		int len = 2;

		return string.Concat(Left, LanvoDex.Actions.PdfNamedAction.b("", len), Right);
	}
}
