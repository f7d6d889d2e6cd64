/*
 * Combines two font metrics by multiplying what each measures for the same elements, and prints as
 * left operand, a separator string, then right operand.
 */
using System.Linq;

internal class CompositeMeasure : CompositeLayout
{
	public CompositeMeasure(FontMetric left, FontMetric right) : base(left, right)
	{
	}

	protected internal override double Measure(ElementCollection2 elements)
	{
		// Both operands measure the same collection, so a zero from either side makes the product
		// zero.
		return GetLeft().Measure(elements) * GetRight().Measure(elements);
	}

	public override string ToString()
	{
		int key = 10;
		return string.Concat((object)GetLeft(), (object)LanvoDex.Actions.PdfNamedAction.b("", key), (object)GetRight());
	}
}
