/*
 * Subtraction node of an expression tree: it subtracts the right operand's value from the left's,
 * both evaluated with the same context.
 */
using LanvoDex.Actions;

/// <summary>
/// 减法表达式。
/// </summary>
internal class SubtractExpression : BinaryExpression
{
	public SubtractExpression(Expression left, Expression right) : base(left, right)
	{
	}

	protected internal override double Evaluate(EvaluationContext context)
	{
		return this.Left.Evaluate(context) - this.Right.Evaluate(context);
	}

	public override string Describe()
	{
		// Describe joins the left operand, a separator string and the right operand.
		return string.Concat((object)this.Left, (object)PdfNamedAction.b("", 6), (object)this.Right);
	}
}
