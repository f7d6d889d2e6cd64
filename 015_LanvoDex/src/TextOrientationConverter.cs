/*
 * Translates the six text-orientation enum members between the model and CSS text or parser
 * tokens. Format is the output direction. The two TryParse overloads are input paths, one for raw
 * strings and one for tokens already classified by kind. Text is matched after lowercasing, the
 * checks run in order and return on the first match, and unmatched text throws instead of
 * returning false.
 */
using System;

internal class TextOrientationConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.TextOrientation>
{
	public override string Format(LanvoDex.General.Paper.Css.Model.TextOrientation value)
	{
		// Each declared member has a case, so only values not among the six members throw.
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.TextOrientation.Upright:
			return "";
		case LanvoDex.General.Paper.Css.Model.TextOrientation.MixedRight:
			return "";
		case LanvoDex.General.Paper.Css.Model.TextOrientation.SidewaysRight:
			return "";
		case LanvoDex.General.Paper.Css.Model.TextOrientation.SidewaysLeft:
			return "";
		case LanvoDex.General.Paper.Css.Model.TextOrientation.Sideways:
			return "";
		case LanvoDex.General.Paper.Css.Model.TextOrientation.UseGlyphOrientation:
			return "";
		default:
			throw new System.ArgumentException("");
		}
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.TextOrientation result)
	{
		// ToLower with no arguments uses the current culture's casing rules; a null value throws
		// NullReferenceException before any comparison.
		string keyword = value.ToLower();
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.MixedRight;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.Upright;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.SidewaysRight;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.SidewaysLeft;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.Sideways;
			return true;
		}
		if (keyword == "")
		{
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.UseGlyphOrientation;
			return true;
		}
		// Reached only when no literal matched; leaving by exception is why result needs no
		// assignment on this path.
		throw new System.ArgumentException("");
	}

	public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.TextOrientation result)
	{
		switch (token.Kind)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMixedRight:
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.MixedRight;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUpright:
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.Upright;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSidewaysRight:
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.SidewaysRight;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSidewaysLeft:
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.SidewaysLeft;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSideways:
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.Sideways;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUseGlyphOrientation:
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.UseGlyphOrientation;
			return true;
		default:
			// MixedRight fills the required out parameter; a caller must rely on the false return,
			// not on this value.
			result = LanvoDex.General.Paper.Css.Model.TextOrientation.MixedRight;
			return false;
		}
	}

	public TextOrientationConverter()
	{
	}
}
