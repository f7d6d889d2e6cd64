/*
 * Converts the AlignContent enum to and from its CSS keyword, working either from a raw string or
 * from one token supplied by a TokenReader. ToCssString writes the same six lowercase keywords
 * that TryParseKeyword accepts, so a value written out parses back to the same member.
 */
using System;

internal class AlignContentParser : EnumToString<LanvoDex.General.Paper.Css.Model.AlignContent>
{
	/// <summary>
	/// Maps each of the six members to its hyphenated keyword. Any other value, such as an integer
	/// cast to the enum, throws ArgumentException.
	/// </summary>
	public override string ToCssString(LanvoDex.General.Paper.Css.Model.AlignContent value)
	{
		return value switch
		{
			LanvoDex.General.Paper.Css.Model.AlignContent.FlexStart => "flex-start", 
			LanvoDex.General.Paper.Css.Model.AlignContent.FlexEnd => "flex-end", 
			LanvoDex.General.Paper.Css.Model.AlignContent.Center => "center", 
			LanvoDex.General.Paper.Css.Model.AlignContent.SpaceBetween => "space-between", 
			LanvoDex.General.Paper.Css.Model.AlignContent.SpaceAround => "space-around", 
			LanvoDex.General.Paper.Css.Model.AlignContent.Stretch => "stretch", 
			_ => throw new ArgumentException("alignContent"), 
		};
	}

	/// <summary>
	/// Matching ignores case because the input is lowercased first, so "Space-Between" yields
	/// SpaceBetween. A null string fails at ToLower, and any unlisted keyword throws
	/// ArgumentException instead of returning false.
	/// </summary>
	public override bool TryParseKeyword(string str, out LanvoDex.General.Paper.Css.Model.AlignContent result)
	{
		switch (str.ToLower())
		{
		case "flex-start":
			result = LanvoDex.General.Paper.Css.Model.AlignContent.FlexStart;
			return true;
		case "flex-end":
			result = LanvoDex.General.Paper.Css.Model.AlignContent.FlexEnd;
			return true;
		case "center":
			result = LanvoDex.General.Paper.Css.Model.AlignContent.Center;
			return true;
		case "space-between":
			result = LanvoDex.General.Paper.Css.Model.AlignContent.SpaceBetween;
			return true;
		case "space-around":
			result = LanvoDex.General.Paper.Css.Model.AlignContent.SpaceAround;
			return true;
		case "stretch":
			result = LanvoDex.General.Paper.Css.Model.AlignContent.Stretch;
			return true;
		default:
			throw new ArgumentException("alignContent");
		}
	}

	/// <summary>
	/// Calls NextToken exactly once and maps each of the six keyword token types to its member. The
	/// order of the case labels does not affect the result.
	/// </summary>
	public override bool TryParseToken(TokenReader lexer, out LanvoDex.General.Paper.Css.Model.AlignContent result)
	{
		switch (lexer.NextToken())
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
			result = LanvoDex.General.Paper.Css.Model.AlignContent.Center;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFlexStart:
			result = LanvoDex.General.Paper.Css.Model.AlignContent.FlexStart;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaceBetween:
			result = LanvoDex.General.Paper.Css.Model.AlignContent.SpaceBetween;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFlexEnd:
			result = LanvoDex.General.Paper.Css.Model.AlignContent.FlexEnd;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaceAround:
			result = LanvoDex.General.Paper.Css.Model.AlignContent.SpaceAround;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStretch:
			result = LanvoDex.General.Paper.Css.Model.AlignContent.Stretch;
			return true;
		// Any other token returns false with result set to FlexStart, because C# requires an out
		// parameter to be assigned on every path.
		default:
			result = LanvoDex.General.Paper.Css.Model.AlignContent.FlexStart;
			return false;
		}
	}
}
