/*
 * Maps page orientation between Portrait and Landscape and the CSS keywords "portrait" and
 * "landscape", from a tokenizer keyword or case-insensitive text, and serializes back to the
 * lowercase keyword. An unknown token returns false, while unknown text or an unknown enum value
 * throws ArgumentException.
 */
using LanvoDex.General.Paper.Css.Parser;
using System;

namespace LanvoDex.General.Paper.Css
{
	internal class OrientationConverter : CssValueConverter<Orientation>
	{
		public override bool TryParseToken(CssTokenReader reader, out Orientation result)
		{
			TokenType type = reader.GetTokenType();
			switch (type)
			{
			case TokenType.KeywordPortrait:
				result = Orientation.Portrait;
				return true;
			case TokenType.KeywordLandscape:
				result = Orientation.Landscape;
				return true;
			// Any other token type fails, and Portrait is assigned only because an out parameter
			// must be set.
			default:
				result = Orientation.Portrait;
				return false;
			}
		}

		public override bool TryParse(string input, out Orientation result)
		{
			string text = input.ToLower();
			if (text == "portrait")
			{
				result = Orientation.Portrait;
				return true;
			}
			if (text == "landscape")
			{
				result = Orientation.Landscape;
				return true;
			}
			throw new ArgumentException("Provided string is not a valid Orientation.");
		}

		public override string Serialize(Orientation value)
		{
			Orientation orientation = value;
			if (orientation != Orientation.Portrait)
			{
				if (orientation == Orientation.Landscape)
				{
					return "landscape";
				}
				throw new ArgumentException("Orientation is invalid.");
			}
			return "portrait";
		}
	}
}
