/*
 * Converts the BackfaceVisibility enum between its two members and the CSS keywords "visible" and
 * "hidden", working from a string or from one TokenReader token, in the same way as
 * AlignContentParser.
 */
using System;

internal class BackfaceVisibilityParser : EnumToString<LanvoDex.General.Paper.Css.Model.BackfaceVisibility>
{
	public override string ToCssString(LanvoDex.General.Paper.Css.Model.BackfaceVisibility value)
	{
		return value switch
		{
			LanvoDex.General.Paper.Css.Model.BackfaceVisibility.Visible => "visible", 
			LanvoDex.General.Paper.Css.Model.BackfaceVisibility.Hidden => "hidden", 
			_ => throw new ArgumentException("backfaceVisibility"), 
		};
	}

	/// <summary>
	/// Lowercases the input before matching, so "HIDDEN" gives Hidden. Anything other than the two
	/// keywords throws ArgumentException.
	/// </summary>
	public override bool TryParseKeyword(string str, out LanvoDex.General.Paper.Css.Model.BackfaceVisibility result)
	{
		switch (str.ToLower())
		{
		case "visible":
			result = LanvoDex.General.Paper.Css.Model.BackfaceVisibility.Visible;
			return true;
		case "hidden":
			result = LanvoDex.General.Paper.Css.Model.BackfaceVisibility.Hidden;
			return true;
		default:
			throw new ArgumentException("backfaceVisibility");
		}
	}

	public override bool TryParseToken(TokenReader lexer, out LanvoDex.General.Paper.Css.Model.BackfaceVisibility result)
	{
		switch (lexer.NextToken())
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
			result = LanvoDex.General.Paper.Css.Model.BackfaceVisibility.Hidden;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordVisible:
			result = LanvoDex.General.Paper.Css.Model.BackfaceVisibility.Visible;
			return true;
		// Tokens other than KeywordHidden and KeywordVisible return false, with result set to
		// Visible to satisfy the out parameter rule.
		default:
			result = LanvoDex.General.Paper.Css.Model.BackfaceVisibility.Visible;
			return false;
		}
	}
}
