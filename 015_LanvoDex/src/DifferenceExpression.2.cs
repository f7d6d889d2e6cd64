using LanvoDex.Actions;

internal class DifferenceExpression : ExpressionBase
{
	public DifferenceExpression(Expression left, Expression right)
		: base(left, right)
	{
	}

	protected internal override double EvaluateDifference(EvaluationContext context)
	{
		// Left is evaluated before right, then subtracted; for example, 7 and 2 give 5.
		return GetLeft().Evaluate(context) - GetRight().Evaluate(context);
	}

	public override string ToExpressionString()
	{
		// string.Concat calls ToString on both operands and places the string from
		// PdfNamedAction.DecryptString between them.
		return string.Concat(GetLeft(), LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), GetRight());
	}
}
