/*
 * Converts OverflowStyle values to and from CSS keywords. Format and the string TryParse share
 * four spellings, with Scrollbar written as "scroll". The string overload lowercases the token
 * first, so "Marquee" also matches. An unknown value throws ArgumentException in Format and in the
 * string TryParse. The token overload instead returns false.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowStyleConverter : Enum<OverflowStyle>
{
	#region implemented abstract members of Enum
	public override string Format (OverflowStyle value)
	{
		switch (value) {
		case OverflowStyle.Marquee:
			return "marquee";
		case OverflowStyle.Scrollbar:
			return "scroll";
		case OverflowStyle.Panner:
			return "panner";
		case OverflowStyle.Move:
			return "move";
		default:
			throw new ArgumentException ("Invalid value");
		}
	}
	public override bool TryParse (string token, out OverflowStyle value)
	{
		switch (token.ToLower ()) {
		case "marquee":
			value = OverflowStyle.Marquee;
			return true;
		case "scroll":
			value = OverflowStyle.Scrollbar;
			return true;
		case "panner":
			value = OverflowStyle.Panner;
			return true;
		case "move":
			value = OverflowStyle.Move;
			return true;
		default:
			throw new ArgumentException ("Invalid value");
		}
	}
	public override bool TryParse (CssTokenReader token, out OverflowStyle value)
	{
		switch (token.ToKeyword ()) {
		case TokenType.KeywordMarquee:
			value = OverflowStyle.Marquee;
			return true;
		case TokenType.KeywordScrollbar:
			value = OverflowStyle.Scrollbar;
			return true;
		case TokenType.KeywordPanner:
			value = OverflowStyle.Panner;
			return true;
		case TokenType.KeywordMove:
			value = OverflowStyle.Move;
			return true;
		// Out parameters must be assigned before returning, so Scrollbar is set even when no
		// keyword matched.
		default:
			value = OverflowStyle.Scrollbar;
			return false;
		}
	}
	#endregion

}
