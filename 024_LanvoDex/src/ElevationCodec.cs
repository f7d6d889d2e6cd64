/*
 * Converts the Elevation enum to and from text through the EnumProcessor<Elevation> overrides.
 * Serialize gives a keyword per member, TryParse compares a lowercased string against each keyword
 * in turn, and TryRead maps the reader's next token type to a member.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationCodec : EnumProcessor<Elevation>
{
	public override string Serialize(Elevation item)
	{
		// Only the five named members have cases; any other value reaches default and throws
		// ArgumentException.
		switch (item)
		{
			case Elevation.Below:
				return PdfNamedAction.b("", 1);
			case Elevation.Level:
				return PdfNamedAction.b("", 1);
			case Elevation.Above:
				return PdfNamedAction.b("", 1);
			case Elevation.Higher:
				return PdfNamedAction.b("", 1);
			case Elevation.Lower:
				return PdfNamedAction.b("", 1);
			default:
				throw new ArgumentException(PdfNamedAction.b("", 1));
		}
	}
	public override bool TryParse(string str, out Elevation result)
	{
		string text;
		// The checks run in the order Below, Level, Above, Higher, Lower, and the first equal
		// keyword wins. A string that matches none reaches the throw, so this method either
		// returns true or throws.
		if ((text = str.ToLower()) != null)
		{
			if (text == PdfNamedAction.b("", 16))
			{
				result = Elevation.Below;
				return true;
			}
			if (text == PdfNamedAction.b("", 16))
			{
				result = Elevation.Level;
				return true;
			}
			if (text == PdfNamedAction.b("", 16))
			{
				result = Elevation.Above;
				return true;
			}
			if (text == PdfNamedAction.b("", 16))
			{
				result = Elevation.Higher;
				return true;
			}
			if (text == PdfNamedAction.b("", 16))
			{
				result = Elevation.Lower;
				return true;
			}
		}
		throw new ArgumentException(PdfNamedAction.b("", 16));
	}
	public override bool TryRead(TokenReader tokens, out Elevation result)
	{
		switch (tokens.ReadTokenType())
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
			// Unrecognized tokens report false, with result defaulted to Below to satisfy the out
			// parameter.
			default:
				result = Elevation.Below;
				return false;
		}
	}
}
