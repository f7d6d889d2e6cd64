/*
 * Declares font-size, whose value is an absolute keyword, a relative keyword or a length.
 * CreateValue picks the kind from the first token's type and parses it with the matching reader.
 * Any mismatch throws CssUnexpectedTokenException at that token. CreateDefault uses
 * FontSizeProperty2.CreateMedium().
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeProperty : PropertyBase<FontSizeProperty2>
{
	internal FontSizeProperty(CssToken owner, IList<CssToken> tokens) : base(PropertyType.FontSize, owner, tokens)
	{
	}

	internal FontSizeProperty(FontSizeProperty2 value) : base(PropertyType.FontSize, value)
	{
	}

	private FontSizeProperty()
	{
	}

	internal override FontSizeProperty2 CreateValue(IList<CssToken> tokens)
	{
		// An empty token list throws at the owner token. Tokens after the first are ignored.
		if (tokens.Count == 0)
		{
			throw new CssUnexpectedTokenException(this.GetOwner());
		}
		CssToken token = tokens[0];
		TokenType tokenType = token.Type();
		AbsoluteFontSize absoluteFontSize;
		RelativeFontSize relativeFontSize;
		CssLength2 length;
		switch (tokenType)
		{
		// The eight size keywords from xx-small to xxx-large are read as AbsoluteFontSize values.
		case TokenType.KeywordXXSmall:
		case TokenType.KeywordXSmall:
		case TokenType.KeywordSmall:
		case TokenType.KeywordMedium:
		case TokenType.KeywordLarge:
		case TokenType.KeywordXLarge:
		case TokenType.KeywordXXLarge:
		case TokenType.KeywordXXXLarge:
			if (new StructReader<AbsoluteFontSize>().__n5feceb66ffc86f38d952786c(token, out absoluteFontSize))
			{
				return new FontSizeProperty2(token, absoluteFontSize);
			}
			throw new CssUnexpectedTokenException(token);
		// Larger and smaller are read as RelativeFontSize values, which are resolved against some
		// other size elsewhere.
		case TokenType.KeywordLarger:
		case TokenType.KeywordSmaller:
			if (new StructReader<RelativeFontSize>().__n5feceb66ffc86f38d952786c(token, out relativeFontSize))
			{
				return new FontSizeProperty2(token, relativeFontSize);
			}
			throw new CssUnexpectedTokenException(token);
		// Any other token must parse as a length. For example, 12pt becomes a length value, while
		// an unknown word throws.
		default:
			if (new CssLengthParser().__n5feceb66ffc86f38d952786c(token, out length))
			{
				return new FontSizeProperty2(token, length);
			}
			throw new CssUnexpectedTokenException(token);
		}
	}

	protected override PropertyBase<FontSizeProperty2> CreateInstance()
	{
		return new FontSizeProperty();
	}

	public static FontSizeProperty CreateDefault()
	{
		return new FontSizeProperty(FontSizeProperty2.CreateMedium());
	}
}
