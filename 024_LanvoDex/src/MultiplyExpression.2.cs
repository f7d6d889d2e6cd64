/*
 * Multiplication node: evaluates both operands in the same context, multiplies them, and prints
 * left, operator text, right.
 */
using LanvoDex.Actions;

internal class MultiplyExpression : BinaryExpression
{
	public MultiplyExpression(ExpressionNode left, ExpressionNode right) : base(left, right)
	{
	}

	protected internal override double Evaluate(EvaluationContext context)
	{
		return this.Left.GetValue(context) * this.Right.GetValue(context);
	}

	public override string Expression()
	{
		return string.Concat(this.Left, PdfNamedAction.DecodeString("", 12), this.Right);
	}
}
