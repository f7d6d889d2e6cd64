/*
 * Parses font-size into a FontSizeValue. Absolute size keywords become an AbsoluteFontSize, larger
 * and smaller become a RelativeFontSize, and any other term must parse as a CSS length. A branch
 * that fails to parse throws CssParseException naming the offending term.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeProperty : CssProperty2<FontSizeValue>
{
	internal FontSizeProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.FontSize, A_0, A_1)
	{
	}

	internal FontSizeProperty(FontSizeValue A_0)
		: base(PropertyType.FontSize, A_0)
	{
	}

	private FontSizeProperty()
	{
	}

	internal override FontSizeValue ParseValue(IList<CssTerm> A_0)
	{
		// An empty term list fails against the property term, since there is nothing to read.
		if (A_0.Count == 0)
		{
			throw new CssParseException(jeo());
		}
		// Only the first term is read; any further terms are ignored.
		var a = A_0[0];
		var e = a.yrc();
		switch (e)
		{
		// The token type picks the branch, but the keyword is still rejected unless the enum parse
		// also succeeds.
		case TokenType.KeywordMedium:
		case TokenType.KeywordXXSmall:
		case TokenType.KeywordXSmall:
		case TokenType.KeywordSmall:
		case TokenType.KeywordLarge:
		case TokenType.KeywordXLarge:
		case TokenType.KeywordXXLarge:
		case TokenType.KeywordXXXLarge:
			AbsoluteFontSize b;
			if (new EnumParser<AbsoluteFontSize>().__n5feceb66ffc86f38d952786c(a, out b))
			{
				return new FontSizeValue(a, b);
			}
			throw new CssParseException(a);
		case TokenType.KeywordLarger:
		case TokenType.KeywordSmaller:
			RelativeFontSize c;
			if (new EnumParser<RelativeFontSize>().__n5feceb66ffc86f38d952786c(a, out c))
			{
				return new FontSizeValue(a, c);
			}
			throw new CssParseException(a);
		// Anything else, such as a 12pt term, is tried as a length.
		default:
			CssLength d;
			if (new CssLengthParser().__n5feceb66ffc86f38d952786c(a, out d))
			{
				return new FontSizeValue(a, d);
			}
			throw new CssParseException(a);
		}
	}

	protected override CssProperty2<FontSizeValue> CreateEmpty()
	{
		return new FontSizeProperty();
	}

	[SpecialName]
	public static FontSizeProperty CreateDefault()
	{
		// The default value comes from FontSizeValue.jdr().
		return new FontSizeProperty(FontSizeValue.jdr());
	}
}
