 /*
  * Adds the results of evaluating both operands against the same items, so a NaN from either side
  * makes the sum NaN.
  */
 using LanvoDex.Graphics;

internal class SumExpression : BinaryExpression
{
	public SumExpression(ValueExpression left, ValueExpression right)
		: base(left, right)
	{ }


	protected internal override double Evaluate4(ItemCollection5 items)
	{
		return Left().Evaluate(items) + Right().Evaluate(items);
	}

	public override string Format()
	{
		return Left() + LanvoDex.Actions.PdfNamedAction.b("", 5) + Right();
	}
}
