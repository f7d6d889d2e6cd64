/*
 * Converts the Speak enumeration to and from its CSS keywords. Format maps a value to its keyword
 * text, TryParseText matches lowercased text against the same keywords, and TryReadToken maps the
 * reader's current keyword token.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakCodec : EnumerationConverter<Speak>
{
	public override string Format(Speak value)
	{
		switch (value)
		{
		case Speak.None:
			return SR.CssNoneKeyword;
		case Speak.Normal:
			return SR.CssNormalKeyword;
		case Speak.SpellOut:
			return SR.CssSpellOutKeyword;
		default:
			throw new ArgumentException(SR.CssSpeakConverterUnknownEnumValue);
		}
	}

	public override bool TryParseText(string value, out Speak result)
	{
		string text;
		if ((text = value.ToLower()) != null)
		{
			if (text == SR.CssNoneKeyword)
			{
				result = Speak.None;
				return true;
			}
			if (text == SR.CssNormalKeyword)
			{
				result = Speak.Normal;
				return true;
			}
			if (text == SR.CssSpellOutKeyword)
			{
				result = Speak.SpellOut;
				return true;
			}
		}
		// Text that matches no keyword throws here instead of returning false, so callers of
		// TryParseText cannot rely on a false result.
		throw new ArgumentException(SR.CssSpeakConverterInvalidKeyword);
	}

	public override bool TryReadToken(TokenReader reader, out Speak value)
	{
		switch (reader.CurrentType)
		{
		case TokenType.KeywordNone:
			value = Speak.None;
			return true;
		case TokenType.KeywordNormal:
			value = Speak.Normal;
			return true;
		case TokenType.KeywordSpellOut:
			value = Speak.SpellOut;
			return true;
		default:
			// None is only a filler for the out parameter, so callers must check the false return
			// before using value.
			value = Speak.None;
			return false;
		}
	}
}
