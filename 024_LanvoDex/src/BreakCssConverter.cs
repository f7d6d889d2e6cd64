/*
 * Converts the Break enumeration to and from CSS text for the CssValueConverter contract.
 * Serialize turns one of the nine listed Break values into text fetched from
 * PdfNamedAction.GetString under a fixed seed. The string overload of TryParse lowercases its
 * input and tests it against texts fetched the same way. The token overload maps each keyword
 * token type from the reader to the matching value. The class holds no fields, so its three
 * members need no particular call order.
 */
using System;
#pragma warning disable
internal class BreakCssConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.Break>
{
	/// <summary>
	/// Each case passes the same seed to GetString. A Break value outside the nine cases falls past
	/// the switch to the ArgumentException.
	/// </summary>
	public override string Serialize(LanvoDex.General.Paper.Css.Model.Break value)
	{
		// This one seed feeds every GetString call in the method, including the one that builds
		// the exception message.
		int seed = 7;
		switch (value)
		{
			case LanvoDex.General.Paper.Css.Model.Break.Auto:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
			case LanvoDex.General.Paper.Css.Model.Break.Always:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
			case LanvoDex.General.Paper.Css.Model.Break.Avoid:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
			case LanvoDex.General.Paper.Css.Model.Break.Left:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
			case LanvoDex.General.Paper.Css.Model.Break.Right:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
			case LanvoDex.General.Paper.Css.Model.Break.Page:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
			case LanvoDex.General.Paper.Css.Model.Break.Column:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
			case LanvoDex.General.Paper.Css.Model.Break.AvoidPage:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
			case LanvoDex.General.Paper.Css.Model.Break.AvoidColumn:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
		}
		// Reached for any Break value not named above, such as an integer cast to Break.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", seed));
	}

	/// <summary>
	/// Tests run in the order written and the first equal text wins, so an earlier Break value
	/// takes precedence over a later one. Input that matches none of the nine texts ends in an
	/// ArgumentException.
	/// </summary>
	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.Break result)
	{
		string text;
		// Seed 11 is used for all nine comparison texts and for the exception message.
		int seed = 11;
		// ToLower follows the current culture, and == then compares ordinally, so case is ignored
		// only as far as that culture's lowercasing reaches.
		if ((text = value.ToLower()) != null)
		{
			if (text == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Break.Auto;
				return true;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Break.Always;
				return true;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Break.Avoid;
				return true;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Break.Left;
				return true;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Break.Right;
				return true;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Break.Page;
				return true;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Break.Column;
				return true;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Break.AvoidPage;
				return true;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Break.AvoidColumn;
				return true;
			}
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", seed));
	}

	/// <summary>
	/// Decides only from the token type reported by reader.GetTokenType(). Each keyword token maps
	/// one-to-one to a Break value with the same name.
	/// </summary>
	public override bool TryParse(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.Break result)
	{
		switch (reader.GetTokenType())
		{
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
				result = LanvoDex.General.Paper.Css.Model.Break.Auto;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlways:
				result = LanvoDex.General.Paper.Css.Model.Break.Always;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoid:
				result = LanvoDex.General.Paper.Css.Model.Break.Avoid;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
				result = LanvoDex.General.Paper.Css.Model.Break.Left;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
				result = LanvoDex.General.Paper.Css.Model.Break.Right;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPage:
				result = LanvoDex.General.Paper.Css.Model.Break.Page;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordColumn:
				result = LanvoDex.General.Paper.Css.Model.Break.Column;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoidPage:
				result = LanvoDex.General.Paper.Css.Model.Break.AvoidPage;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoidColumn:
				result = LanvoDex.General.Paper.Css.Model.Break.AvoidColumn;
				return true;
		}
		// Unknown tokens set result to Auto only to satisfy the out parameter. Auto is also a
		// genuine match, so callers must test the false return rather than result.
		result = LanvoDex.General.Paper.Css.Model.Break.Auto;
		return false;
	}
}
