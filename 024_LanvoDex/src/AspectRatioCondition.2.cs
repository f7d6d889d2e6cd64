/*
 * Parses a media-query aspect-ratio token into width and height numbers at construction, then
 * matches when their quotient equals the viewport's width over height. The comparison is exact
 * float equality, so 16/9 matches a 1920×1080 viewport only if both divisions round to the same
 * float.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AspectRatioCondition : AspectRatioBase, IMediaQueryExpression
{
	private float aspectWidth;

	private float aspectHeight;

	public AspectRatioCondition(TokenReader name, TokenReader value)
		: base(name, value)
	{
		if (value.GetTokenType() != TokenType.AspectRatio)
		{
			throw new CssParseException(value);
		}
		using (TokenEnumerator collection = CssTokenPatterns.CreateNumeric(value.GetText(), CssTokenPatterns.NumberType.Number))
		{
			// The first two numeric tokens are read as width and then height; any further numbers
			// in the text are ignored.
			collection.MoveNext();
			aspectWidth = new LengthParser(true).Parse(collection.GetCurrentText()).ToFloat();
			collection.MoveNext();
			aspectHeight = new LengthParser(true).Parse(collection.GetCurrentText()).ToFloat();
		}
	}

	public override bool MatchesAspectRatio(MediaContext context)
	{
		return aspectWidth / aspectHeight == (float)context.GetViewportSize().Width / (float)context.GetViewportSize().Height;
	}
}
