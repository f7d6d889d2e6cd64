/*
 * Converts line-stacking-ruby keywords between parser tokens, text and LineStackingRuby. ToCssName
 * returns exactly the strings TryParse accepts, so values round-trip.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineStackingRubyConverter : EnumConvBase<LineStackingRuby>
{
	public override bool ReadToken(TokenReader token, out LineStackingRuby enm)
	{
		switch (token.GetTokenType())
		{
			case TokenType.KeywordExcludeRuby:
				enm = LineStackingRuby.ExcludeRuby;
				return true;
			case TokenType.KeywordIncludeRuby:
				enm = LineStackingRuby.IncludeRuby;
				return true;
		}

		// Tokens other than the two ruby keywords report false, and ExcludeRuby only fills the out
		// value.
		enm = LineStackingRuby.ExcludeRuby;
		return false;
	}

	public override bool TryParse(string str, out LineStackingRuby enm)
	{
		string lower;

		// Case is folded first, so "Include-Ruby" matches. Unknown text throws ArgumentException,
		// so this method never returns false.
		lower = str.ToLower();
		if (lower == "exclude-ruby")
		{
			enm = LineStackingRuby.ExcludeRuby;
			return true;
		}
		if (lower == "include-ruby")
		{
			enm = LineStackingRuby.IncludeRuby;
			return true;
		}

		throw (new ArgumentException("the argument is an invalid value"));
	}

	public override string ToCssName(LineStackingRuby enm)
	{
		switch (enm)
		{
			case LineStackingRuby.ExcludeRuby:
				return "exclude-ruby";
			case LineStackingRuby.IncludeRuby:
				return "include-ruby";
			default:
				throw (new ArgumentException("the argument is an invalid value"));
		}
	}
}
