/*
 * Parses an orientation keyword from the value token once at construction and, as a condition,
 * matches when the element context reports the same orientation.
 */
using LanvoDex.General.Paper.Css;

internal class OrientationProperty : PairCssProperty, ICondition
{
	private readonly Orientation orientation;

	public OrientationProperty(ComponentValue2 nameToken, ComponentValue2 valueToken)
		: base(nameToken, valueToken)
	{
		orientation = CssParsers.ForEnum<Orientation>().Parse(valueToken.GetText());
	}

	public override bool Matches(ElementContext context)
	{
		return orientation == context.GetOrientation();
	}
}
