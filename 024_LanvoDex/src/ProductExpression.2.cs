/*
 * Multiplies the left and right source values for an input. The formula joins both sides around a
 * separator returned by PdfNamedAction.b.
 */
using System.Xml.XPath;
internal class ProductExpression : AxisPairBase
{
	public ProductExpression(AxisSource left, AxisSource right)
		: base(left, right)
	{
	}

	protected internal override double Evaluate(AxisInput input)
	{
		return GetLeft().GetValue(input) * GetRight().GetValue(input);
	}

	public override string ToFormula()
	{
		int length = 18;
		return GetLeft() + LanvoDex.Actions.PdfNamedAction.b("", length) + GetRight();
	}
}
