/*
 * Converts the Elevation enum to and from its five keywords: Format writes the lowercase word, one
 * TryParse reads a lexer Token by its Kind, and the other reads raw text without regard to case,
 * so each string Format returns parses back to the same value.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationConverter : ValueParser2<Elevation>
{
	public override string Format(Elevation value)
	{
		switch (value)
		{
		case Elevation.Below:
			return "below";
		case Elevation.Level:
			return "level";
		case Elevation.Above:
			return "above";
		case Elevation.Higher:
			return "higher";
		case Elevation.Lower:
			return "lower";
		default:
			// Any value outside the five named members, such as a cast integer, throws instead of
			// producing text.
			throw new ArgumentException("value");
		}
	}

	public override bool TryParse(Token value, out Elevation result)
	{
		switch (value.Kind)
		{
		case TokenType.KeywordBelow:
			result = Elevation.Below;
			return true;
		case TokenType.KeywordLevel:
			result = Elevation.Level;
			return true;
		case TokenType.KeywordAbove:
			result = Elevation.Above;
			return true;
		case TokenType.KeywordHigher:
			result = Elevation.Higher;
			return true;
		case TokenType.KeywordLower:
			result = Elevation.Lower;
			return true;
		default:
			// Any other token kind yields false, and Below only fills the out parameter, so
			// callers must not use it.
			result = Elevation.Below;
			return false;
		}
	}

	public override bool TryParse(string value, out Elevation result)
	{
		string lowered;
		// Comparison uses the lowered copy, so "ABOVE" and "Above" both give Above.
		if ((lowered = value.ToLower()) == null)
			throw new ArgumentException("value");
		if (lowered == "below")
		{
			result = Elevation.Below;
			return true;
		}
		if (lowered == "level")
		{
			result = Elevation.Level;
			return true;
		}
		if (lowered == "above")
		{
			result = Elevation.Above;
			return true;
		}
		if (lowered == "higher")
		{
			result = Elevation.Higher;
			return true;
		}
		if (lowered == "lower")
		{
			result = Elevation.Lower;
			return true;
		}
		// Unknown text throws rather than returning false, so this overload never returns false,
		// unlike the token overload.
		throw new ArgumentException("value");
	}

	public ElevationConverter()
	{
	}
}
