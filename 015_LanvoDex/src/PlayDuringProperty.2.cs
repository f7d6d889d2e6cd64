/*
 * Parses the play-during property into a UrlAttributeValue. The first token is either a keyword or
 * a URL, and an optional second token gives an attribute type. Parsing stops at the first token
 * that fits none of these and throws on it.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PlayDuringProperty : PropertyBase<UrlAttributeValue>
{
	internal PlayDuringProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.PlayDuring, token, values)
	{
	}

	internal PlayDuringProperty(UrlAttributeValue value)
		: base(PropertyType.PlayDuring, value)
	{
	}

	private PlayDuringProperty()
	{
	}

	internal override UrlAttributeValue ParseValue(IList<CssToken> values)
	{
		string url = default(string);
		CssToken modifier = default(CssToken);
		ValueReader reader = new ValueReader(GetOwner(), values);
		UrlAttributeValue.UrlAttributeType attributeType;
		// Keywords are checked before the URL matcher: none yields CreateInherited and auto yields
		// CreateNone, each keeping the first token.
		TokenType type = reader.FirstValue().Type();
		if (type == TokenType.KeywordNone)
		{
			return UrlAttributeValue.CreateInherited(reader.FirstValue());
		}
		if (type == TokenType.KeywordAuto)
		{
			return UrlAttributeValue.CreateNone(reader.FirstValue());
		}
		// Anything else must be a URL token, or the first token is reported as unexpected.
		if (!new UrlTokenMatcher().TryParse(reader.FirstValue(), out url))
		{
			throw new CssUnexpectedTokenException(reader.FirstValue());
		}
		// A lone URL gets no attribute type.
		if (values.Count <= 1)
		{
			return new UrlAttributeValue(reader.FirstValue(), url);
		}
		// The second token is read straight from the list, and tokens after it are never examined.
		modifier = values[1];
		// An Important token in second place is treated as if no modifier followed.
		if (modifier.Type() == TokenType.Important)
		{
			return new UrlAttributeValue(reader.FirstValue(), url);
		}
		// Otherwise the second token must parse as a UrlAttributeType, or the declaration fails on
		// that token.
		if (new StructReader<UrlAttributeValue.UrlAttributeType>().TryParse(modifier, out attributeType))
		{
			return new UrlAttributeValue(reader.FirstValue(), url, attributeType);
		}
		throw new CssUnexpectedTokenException(modifier);
	}

	protected override PropertyBase<UrlAttributeValue> CreateInstance()
	{
		return new PlayDuringProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static PlayDuringProperty InitialValue()
	{
		return new PlayDuringProperty(UrlAttributeValue.Default());
	}
}
