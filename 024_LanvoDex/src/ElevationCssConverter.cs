/*
 * Converts the Elevation enumeration to and from CSS text under the CssValueConverter contract,
 * laid out like the Break converter. Serialize maps the five listed Elevation values to texts
 * fetched from PdfNamedAction.GetString with one seed. The token overload maps keyword token types
 * to values and returns false for anything else. The string overload lowercases its input and
 * compares it in order against fetched texts, throwing ArgumentException when none match.
 */
using System;
#pragma warning disable
internal class ElevationCssConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.Elevation>
{
	/// <summary>
	/// Every case asks GetString with seed 2. A value outside the five cases reaches the
	/// ArgumentException, whose message uses the same seed.
	/// </summary>
	public override string Serialize(LanvoDex.General.Paper.Css.Model.Elevation value)
	{
		int seed = 2;
		switch (value)
		{
			case LanvoDex.General.Paper.Css.Model.Elevation.Below:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
			case LanvoDex.General.Paper.Css.Model.Elevation.Level:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
			case LanvoDex.General.Paper.Css.Model.Elevation.Above:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
			case LanvoDex.General.Paper.Css.Model.Elevation.Higher:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
			case LanvoDex.General.Paper.Css.Model.Elevation.Lower:
				return LanvoDex.Actions.PdfNamedAction.GetString("", seed);
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", seed));
	}

	/// <summary>
	/// Only the token type is inspected. On no match, result is set to Below, which is itself a
	/// valid match, so the bool return is the only sign of failure.
	/// </summary>
	public override bool TryParse(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.Elevation result)
	{
		switch (reader.GetTokenType())
		{
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBelow:
				result = LanvoDex.General.Paper.Css.Model.Elevation.Below;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLevel:
				result = LanvoDex.General.Paper.Css.Model.Elevation.Level;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAbove:
				result = LanvoDex.General.Paper.Css.Model.Elevation.Above;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHigher:
				result = LanvoDex.General.Paper.Css.Model.Elevation.Higher;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLower:
				result = LanvoDex.General.Paper.Css.Model.Elevation.Lower;
				return true;
		}
		result = LanvoDex.General.Paper.Css.Model.Elevation.Below;
		return false;
	}

	/// <summary>
	/// The first equal text wins, tested in the order Below, Level, Above, Higher, Lower. Unmatched
	/// input ends in an ArgumentException built with seed 18.
	/// </summary>
	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.Elevation result)
	{
		int seed = 18;
		string text2;
		// Lowercasing uses the current culture before the ordinal == comparisons below.
		if ((text2 = value.ToLower()) != null)
		{
			if (text2 == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Elevation.Below;
				return true;
			}
			if (text2 == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Elevation.Level;
				return true;
			}
			if (text2 == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Elevation.Above;
				return true;
			}
			if (text2 == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Elevation.Higher;
				return true;
			}
			if (text2 == LanvoDex.Actions.PdfNamedAction.GetString("", seed))
			{
				result = LanvoDex.General.Paper.Css.Model.Elevation.Lower;
				return true;
			}
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", seed));
	}
}
