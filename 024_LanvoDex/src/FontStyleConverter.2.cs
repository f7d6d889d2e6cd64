/*
 * Converts font-style values between parser tokens, text and the FontStyle enum for normal, italic
 * and oblique. Token parsing signals an unknown token by returning false, while name lookup and
 * string parsing throw ArgumentException instead.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontStyleConverter : WordAllowedTermParser<LanvoDex.General.Paper.Css.Model.FontStyle>
{
	public override bool TryParse(TokenReader token, out LanvoDex.General.Paper.Css.Model.FontStyle term)
	{
		switch (token.CurrentTokenType())
		{
			case TokenType.KeywordNormal:
				term = LanvoDex.General.Paper.Css.Model.FontStyle.Normal;
				return true;
			case TokenType.KeywordItalic:
				term = LanvoDex.General.Paper.Css.Model.FontStyle.Italic;
				return true;
			case TokenType.KeywordOblique:
				term = LanvoDex.General.Paper.Css.Model.FontStyle.Oblique;
				return true;
			default:
				// An unknown token still sets term to Normal, so callers must check the return
				// value rather than the term.
				term = LanvoDex.General.Paper.Css.Model.FontStyle.Normal;
				return false;
		}
	}

	public override string ToName(LanvoDex.General.Paper.Css.Model.FontStyle value)
	{
		switch (value)
		{
			case LanvoDex.General.Paper.Css.Model.FontStyle.Normal:
				return "normal";
			case LanvoDex.General.Paper.Css.Model.FontStyle.Italic:
				return "italic";
			case LanvoDex.General.Paper.Css.Model.FontStyle.Oblique:
				return "oblique";
			// Any enum value outside the three named members, such as one cast from an integer,
			// reaches this throw.
			default:
				throw new ArgumentException("font-style");
		}
	}

	public override bool TryParse(string s, out LanvoDex.General.Paper.Css.Model.FontStyle value)
	{
		// ToLower makes matching case-insensitive, so "ITALIC" gives Italic; a null string throws
		// here before any case is tested.
		switch (s.ToLower())
		{
			case "normal":
				value = LanvoDex.General.Paper.Css.Model.FontStyle.Normal;
				return true;
			case "italic":
				value = LanvoDex.General.Paper.Css.Model.FontStyle.Italic;
				return true;
			case "oblique":
				value = LanvoDex.General.Paper.Css.Model.FontStyle.Oblique;
				return true;
			default:
				throw new ArgumentException("font-style");
		}
	}
}
