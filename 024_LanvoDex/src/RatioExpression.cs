/// <summary>
/// Evaluates as the left value divided by the right value using double division, so a zero right
/// side yields infinity or NaN instead of throwing. Formatting places a string from
/// PdfNamedAction.b between the two operands.
/// </summary>
internal class RatioExpression : BinaryExpression
{
	public RatioExpression(PageSize numerator, PageSize denominator)
		: base(numerator, denominator)
	{
	}

	protected internal override double ComputeRatio(EvaluationContext context)
	{
		return base.Left().Evaluate(context) / base.Right().Evaluate(context);
	}

	public override string FormatExpression()
	{
		int num = 2;
		return string.Concat(base.Left(), LanvoDex.Actions.PdfNamedAction.b("", num), base.Right());
	}
}
