/*
 * Converts the WhiteSpace enumeration to and from the CSS keywords normal, nowrap, pre, pre-wrap
 * and pre-line. Format throws on any other value. TryReadToken maps the current token type and
 * returns false when it does not match, while TryParseText lowercases the text and throws when
 * nothing matches.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WhiteSpaceCodec : EnumerationConverter<WhiteSpace>
{
	public override string Format(WhiteSpace value)
	{
		switch (value)
		{
		case WhiteSpace.Normal:
			return SR.CssNormalKeyword;
		case WhiteSpace.Nowrap:
			return SR.CssNowrapKeyword;
		case WhiteSpace.Pre:
			return SR.CssPreKeyword;
		case WhiteSpace.PreWrap:
			return SR.CssPreWrapKeyword;
		case WhiteSpace.PreLine:
			return SR.CssPreLineKeyword;
		default:
			throw new ArgumentException(SR.CssWhiteSpaceConverterUnknownEnumValue);
		}
	}

	public override bool TryReadToken(TokenReader reader, out WhiteSpace value)
	{
		// Each hyphenated keyword arrives as its own token type, such as KeywordPreWrap, so no
		// splitting on the hyphen happens here.
		switch (reader.CurrentType)
		{
		case TokenType.KeywordNormal:
			value = WhiteSpace.Normal;
			return true;
		case TokenType.KeywordNowrap:
			value = WhiteSpace.Nowrap;
			return true;
		case TokenType.KeywordPre:
			value = WhiteSpace.Pre;
			return true;
		case TokenType.KeywordPreWrap:
			value = WhiteSpace.PreWrap;
			return true;
		case TokenType.KeywordPreLine:
			value = WhiteSpace.PreLine;
			return true;
		default:
			// Normal is only a filler for the out parameter, so the false return is the real
			// result.
			value = WhiteSpace.Normal;
			return false;
		}
	}

	public override bool TryParseText(string value, out WhiteSpace result)
	{
		string text;
		if ((text = value.ToLower()) != null)
		{
			if (text == SR.CssNormalKeyword)
			{
				result = WhiteSpace.Normal;
				return true;
			}
			// The pre check comes before the pre-wrap and pre-line checks, but each test is an
			// exact equality, so "pre-wrap" never matches the pre keyword.
			if (text == SR.CssPreKeyword)
			{
				result = WhiteSpace.Pre;
				return true;
			}
			if (text == SR.CssNowrapKeyword)
			{
				result = WhiteSpace.Nowrap;
				return true;
			}
			if (text == SR.CssPreWrapKeyword)
			{
				result = WhiteSpace.PreWrap;
				return true;
			}
			if (text == SR.CssPreLineKeyword)
			{
				result = WhiteSpace.PreLine;
				return true;
			}
		}
		// Text that matches none of the five keywords ends here with an exception, so a false
		// return never comes from this method.
		throw new ArgumentException(SR.CssWhiteSpaceConverterInvalidKeyword);
	}
}
