/*
 * Converts the Volume enumeration, from silent through x-loud, to and from CSS keywords. Unlike
 * the sibling codecs, it derives from ValueParser2 and exposes two TryParse overloads. One reads
 * reader.Kind and the other matches lowercased text. Format throws for any value outside the six
 * keywords.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VolumeCodec : ValueParser2<Volume>
{
	public override string Format(Volume value)
	{
		switch (value)
		{
		case Volume.Silent:
			return SR.CssSilentKeyword;
		case Volume.XSoft:
			return SR.CssXSoftKeyword;
		case Volume.Soft:
			return SR.CssSoftKeyword;
		case Volume.Medium:
			return SR.CssMediumKeyword;
		case Volume.Loud:
			return SR.CssLoudKeyword;
		case Volume.XLoud:
			return SR.CssXLoudKeyword;
		default:
			throw new ArgumentException(SR.CssVolumeConverterUnknownEnumValue);
		}
	}

	public override bool TryParse(TokenReader reader, out Volume value)
	{
		// Only the six volume keyword tokens are accepted, and any other token type, such as a
		// number, falls to the default case and returns false.
		switch (reader.Kind)
		{
		case TokenType.KeywordSilent:
			value = Volume.Silent;
			return true;
		case TokenType.KeywordXSoft:
			value = Volume.XSoft;
			return true;
		case TokenType.KeywordSoft:
			value = Volume.Soft;
			return true;
		case TokenType.KeywordMedium:
			value = Volume.Medium;
			return true;
		case TokenType.KeywordLoud:
			value = Volume.Loud;
			return true;
		case TokenType.KeywordXLoud:
			value = Volume.XLoud;
			return true;
		default:
			// Silent is only a filler for the out parameter, so callers must test the false
			// return.
			value = Volume.Silent;
			return false;
		}
	}

	public override bool TryParse(string value, out Volume result)
	{
		string text;
		// The comparison is on the lowercased input, so "LOUD" and "loud" both map to Volume.Loud,
		// provided the SR keywords are themselves lowercase.
		if ((text = value.ToLower()) != null)
		{
			if (text == SR.CssSilentKeyword)
			{
				result = Volume.Silent;
				return true;
			}
			if (text == SR.CssXSoftKeyword)
			{
				result = Volume.XSoft;
				return true;
			}
			if (text == SR.CssSoftKeyword)
			{
				result = Volume.Soft;
				return true;
			}
			if (text == SR.CssMediumKeyword)
			{
				result = Volume.Medium;
				return true;
			}
			if (text == SR.CssLoudKeyword)
			{
				result = Volume.Loud;
				return true;
			}
			if (text == SR.CssXLoudKeyword)
			{
				result = Volume.XLoud;
				return true;
			}
		}
		// The text overload throws on an unknown keyword instead of returning false, so the two
		// overloads report a failed match differently.
		throw new ArgumentException(SR.CssVolumeConverterInvalidKeyword);
	}
}
