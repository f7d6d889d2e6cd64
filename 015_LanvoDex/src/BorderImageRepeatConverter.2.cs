/*
 * Converts the four border-image repeat values to and from lowercase keyword text, and reads them
 * from a token stream. Text parsing ignores case and throws on unknown input, while token parsing
 * reports failure through its return value.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderImageRepeatConverter : ValueSerializer<BorderImageRepeat>
{
	public override string FormatBorderImageRepeat(BorderImageRepeat instance)
	{
		switch (instance)
		{
			case BorderImageRepeat.Stretch:
				return "stretch";
			case BorderImageRepeat.Repeat:
				return "repeat";
			case BorderImageRepeat.Round:
				return "round";
			case BorderImageRepeat.Space:
				return "space";
		}
		// Reached for any value outside the four named cases, such as an integer cast to the enum.
		throw new ArgumentException("Is not a valid border image repeat");
	}

	public override bool ParseBorderImageRepeatText(string value, out BorderImageRepeat result)
	{
		// Lowercasing lets "Round" and "ROUND" both match "round".
		switch (value.ToLower())
		{
			case "stretch":
				result = BorderImageRepeat.Stretch;
				return true;
			case "repeat":
				result = BorderImageRepeat.Repeat;
				return true;
			case "round":
				result = BorderImageRepeat.Round;
				return true;
			case "space":
				result = BorderImageRepeat.Space;
				return true;
		}
		throw new ArgumentException("Is not a valid border image repeat");
	}

	public override bool ParseBorderImageRepeatToken(TokenReader parser, out BorderImageRepeat result)
	{
		// The token is consumed even when it is not one of the four keywords.
		TokenType current = parser.PopToken();
		switch(current)
		{
			case TokenType.KeywordRepeat:
				result = BorderImageRepeat.Repeat;
				return true;
			case TokenType.KeywordRound:
				result = BorderImageRepeat.Round;
				return true;
			case TokenType.KeywordStretch:
				result = BorderImageRepeat.Stretch;
				return true;
			case TokenType.KeywordSpace:
				result = BorderImageRepeat.Space;
				return true;
		}
		// Stretch only fills the out parameter; the false return is what signals failure.
		result = BorderImageRepeat.Stretch;
		return false;
	}
}
