/*
 * Parses the cue-before value from its first token: the keyword none yields the same value
 * CreateInitial uses, a URL yields an image value holding the extracted address, and any other
 * token throws. A URL the parser cannot read also throws, with the token as context.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class CueBeforeProperty : CssProperty<CssImageValue>
{
	internal CueBeforeProperty(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.CueBefore, nameToken, valueTokens)
	{
	}

	private CueBeforeProperty()
	{
	}

	internal CueBeforeProperty(CssImageValue value)
		: base(PropertyType.CueBefore, value)
	{
	}

	internal override CssImageValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> tokens)
	{
		CssTokenReader reader = new CssTokenReader(ilz(), tokens);
		// Only the first token is read; the rest of the list is not checked.
		ComponentValue2 token = reader.aaow();
		if (token.wit() == TokenType.KeywordNone)
		{
			return CssImageValue.svk();
		}
		if (token.wit() != TokenType.Url)
		{
			throw new CssParseException(ilz());
		}
		string url;
		if (new UrlParser().__n5feceb66ffc86f38d952786c(token, out url))
		{
			// The value keeps both the source token and the string the URL parser returned.
			return new CssImageValue(token, url);
		}
		throw new CssParseException(token);
	}

	protected override CssProperty<CssImageValue> __n5feceb66ffc86f38d952786c()
	{
		return new CueBeforeProperty();
	}

	public static CueBeforeProperty CreateInitial()
	{
		return new CueBeforeProperty(CssImageValue.svk());
	}
}
