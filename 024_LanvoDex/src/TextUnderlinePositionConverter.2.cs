/*
 * Converts TextUnderlinePosition values to and from CSS text: it writes a value out as a string,
 * matches a lowercased string, and maps the token type the reader yields. Auto, Alphabetic, Below,
 * Left and Right each have a case in all three methods, so a new enum member needs a case in each.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class TextUnderlinePositionConverter : sprើ<LanvoDex.General.Paper.Css.Model.TextUnderlinePosition>
{
    public override string ToCssString(TextUnderlinePosition value)
    {
		switch (value)
		{
			case TextUnderlinePosition.Auto:
				return "";
			case TextUnderlinePosition.Alphabetic:
				return "";
			case TextUnderlinePosition.Below:
				return "";
			case TextUnderlinePosition.Left:
				return "";
			case TextUnderlinePosition.Right:
				return "";
			default:
				// Any other value, such as one cast from an integer, throws instead of producing
				// text.
				throw new ArgumentException("");
		}
	}
    public override bool TryParse(string text, out TextUnderlinePosition value)
    {
		// Lowercasing first makes the match case-insensitive; a null text throws here.
		string key = text.ToLower();
		if (key == "")
		{
			value = TextUnderlinePosition.Auto;
			return true;
		}
		if (key == "")
		{
			value = TextUnderlinePosition.Alphabetic;
			return true;
		}
		if (key == "")
		{
			value = TextUnderlinePosition.Below;
			return true;
		}
		if (key == "")
		{
			value = TextUnderlinePosition.Left;
			return true;
		}
		if (key == "")
		{
			value = TextUnderlinePosition.Right;
			return true;
		}
		// Unlike TryReadToken, an unmatched string throws rather than returning false.
		throw new ArgumentException("");
	}
    public override bool TryReadToken(CssTokenReader tokeniser, out TextUnderlinePosition value)
    {
        switch (tokeniser.ᜅ())
		{
			case TokenType.KeywordAuto:
				value = TextUnderlinePosition.Auto;
				return true;
			case TokenType.KeywordAlphabetic:
				value = TextUnderlinePosition.Alphabetic;
				return true;
			case TokenType.KeywordBelow:
				value = TextUnderlinePosition.Below;
				return true;
			case TokenType.KeywordLeft:
				value = TextUnderlinePosition.Left;
				return true;
			case TokenType.KeywordRight:
				value = TextUnderlinePosition.Right;
				return true;
			default:
				// Auto only fills the out parameter, so callers must check the false result.
				value = TextUnderlinePosition.Auto;
				return false;
		}
	}
}
