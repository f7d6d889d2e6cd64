/// <summary>
/// Divides the left operand by the right: Evaluate computes both at the same point, and ToFormula
/// joins them around an indexed operator string.
/// </summary>
internal class DivisionExpression : BinaryExpression
{
	public override string ToFormula()
	{
		int stringIndex = 1;
		return Left() + LanvoDex.Actions.PdfNamedAction.b("", stringIndex) + Right();
	}

	protected internal override double Evaluate(ChartPoint point)
	{
		return Left().Evaluate(point) / Right().Evaluate(point);
	}

	public DivisionExpression(Expression left, Expression right)
		: base(left, right)
	{
	}
}
