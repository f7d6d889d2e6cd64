/*
 * Media condition that reads an aspect-ratio token as a width and a height and matches when the
 * device viewport's width-to-height ratio equals theirs exactly.
 */
using LanvoDex.General.Paper.Css.Parser;

internal partial class AspectRatioCondition : ConditionBase, IMediaCondition
{
	public AspectRatioCondition(
		CssToken name,
		CssToken value)
		: base(name, value)
	{
		if (value.GetTokenType() != TokenType.AspectRatio)
		{
			throw new CssParseException(value);
		}
		using (TokenEnumerator lp7 = ValueParser.Tokenize(
			value.GetData(),
			ValueParser.NumberType.Number))
		{
			// The first number token becomes the width and the next the height; each goes through
			// ExpressionParser and is narrowed to float.
			lp7.MoveNext();
			ratioWidth = new ExpressionParser(true).Parse(lp7.GetCurrent()).ToSingle();
			lp7.MoveNext();
			ratioHeight = new ExpressionParser(true).Parse(lp7.GetCurrent()).ToSingle();
		}
	}

	public override bool Matches(RenderDevice device)
	{
		return ratioWidth / ratioHeight ==
			(float)device.GetViewportSize().Width / (float)device.GetViewportSize().Height;
	}
}
