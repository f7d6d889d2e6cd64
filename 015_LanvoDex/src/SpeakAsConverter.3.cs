/*
 * Converts SpeakAs values, the five keyword forms from Normal through NoPunctuation, between the
 * enum and CSS text. ToCssString returns a PdfNamedAction.b string per member and throws for
 * anything else. TryParseToken reads the token reader's current type, while TryParseString
 * compares lowercased text. The methods are independent and share no fields.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;

internal class SpeakAsConverter : EnumValueConverter<SpeakAs>
{
	public override string ToCssString(SpeakAs val)
	{
		switch (val)
		{
			case SpeakAs.Normal:
				return PdfNamedAction.b("价ᨢ뢲黶랸怺ꖼ轾۰꒲ᑔ䑖䙘⁚ⵜᝮ湰", 15);
			case SpeakAs.SpellOut:
				return PdfNamedAction.b("价ᨢ뢲黶랸怺ꖼ轾۰꒲ᑔ䑖䙘⁚ⵜᝮ湰", 15);
			case SpeakAs.Digits:
				return PdfNamedAction.b("价ᨢ뢲黶랸怺ꖼ轾۰꒲ᑔ䑖䙘⁚ⵜᝮ湰", 15);
			case SpeakAs.LiteralPunctuation:
				return PdfNamedAction.b("价ᨢ뢲黶랸怺ꖼ轾۰꒲ᑔ䑖䙘⁚ⵜᝮ湰", 15);
			case SpeakAs.NoPunctuation:
				return PdfNamedAction.b("价ᨢ뢲黶랸怺ꖼ轾۰꒲ᑔ䑖䙘⁚ⵜᝮ湰", 15);
			default:
				// Hit by values that are not one of the five members, for example (SpeakAs)99.
				throw new ArgumentException(PdfNamedAction.b("价ᨢ뢲黶랸怺ꖼ轾۰꒲ᑔ䑖䙘⁚ⵜᝮ湰", 15));
		}
	}

	/// <summary>
	/// Does not advance the reader. A non-matching token type, such as a number, gives false with
	/// result defaulted to Normal.
	/// </summary>
	public override bool TryParseToken(TokenReader list, out SpeakAs result)
	{
		TokenType tokenType = list.CurrentType();
		switch (tokenType)
		{
		case TokenType.KeywordNormal:
			result = SpeakAs.Normal;
			return true;
		case TokenType.KeywordSpellOut:
			result = SpeakAs.SpellOut;
			return true;
		case TokenType.KeywordDigits:
			result = SpeakAs.Digits;
			return true;
		case TokenType.KeywordLiteralPunctuation:
			result = SpeakAs.LiteralPunctuation;
			return true;
		case TokenType.KeywordNoPunctuation:
			result = SpeakAs.NoPunctuation;
			return true;
		default:
			result = SpeakAs.Normal;
			return false;
		}
	}

	/// <summary>
	/// The first condition both lowercases val and compares it, so later tests depend on it running
	/// first. A null val throws NullReferenceException, and unmatched text throws
	/// ArgumentException; false is never returned.
	/// </summary>
	public override bool TryParseString(string val, out SpeakAs result)
	{
		string text;
		if (PdfNamedAction.b("价ᨢ뢲黶랸怺ꖼ轾۰꒲ᑔ䑖䙘⁚ⵜᝮ湰", 0) == (text = val.ToLower()))
		{
			result = SpeakAs.Normal;
			return true;
		}
		if (PdfNamedAction.b("价ᨢ뢲黶랸怺ꖼ轾۰꒲ᑔ䑖䙘⁚ⵜᝮ湰", 0) == text)
		{
			result = SpeakAs.SpellOut;
			return true;
		}
		if (PdfNamedAction.b("价ᨢ뢲黶랸怺ꖼ轾۰꒲ᑔ䑖䙘⁚ⵜᝮ湰", 0) == text)
		{
			result = SpeakAs.Digits;
			return true;
		}
		if (PdfNamedAction.b("价ᨢ뢲黶랸怺ꖼ轾۰꒲ᑔ䑖䙘⁚ⵜᝮ湰", 0) == text)
		{
			result = SpeakAs.LiteralPunctuation;
			return true;
		}
		if (PdfNamedAction.b("价ᨢ뢲黶랸怺ꖼ轾۰꒲ᑔ䑖䙘⁚ⵜᝮ湰", 0) == text)
		{
			result = SpeakAs.NoPunctuation;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.b("价ᨢ뢲黶랸怺ꖼ轾۰꒲ᑔ䑖䙘⁚ⵜᝮ湰", 0));
	}
}
