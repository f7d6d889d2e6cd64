/*
 * Converts the ten border-style values to and from their lowercase keyword text, and reads them
 * from a token stream. Formatting and token parsing switch directly on the value, while text
 * parsing first looks up the lowered keyword in a shared keyword-to-number table and then switches
 * on that number. Text parsing throws on any unknown keyword; token parsing returns false instead.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderStyleConverter : ValueSerializer<BorderStyle>
{
	public override string FormatBorderStyle(BorderStyle instance)
	{
		switch (instance)
		{
			case BorderStyle.Double: return "double";
			case BorderStyle.Inset: return "inset";
			case BorderStyle.Outset: return "outset";
			case BorderStyle.Groove: return "groove";
			case BorderStyle.Ridge: return "ridge";
			case BorderStyle.Solid: return "solid";
			case BorderStyle.Hidden: return "hidden";
			case BorderStyle.Dashed: return "dashed";
			case BorderStyle.Dotted: return "dotted";
			case BorderStyle.None: return "none";
		}
		// Reached for any enum value not listed above.
		throw new ArgumentException("Is not a valid border style.");
	}

	public override bool ParseBorderStyleText(string value, out BorderStyle result)
	{
		string lowered = value.ToLower();
		if (lowered != null)
		{
			// The table is held on CharacterMaps and filled on the first text parse only; later
			// calls reuse it.
			if (CharacterMaps.BorderStyleKeywords == null)
			{
				// The capacity of 10 matches the ten keywords added below.
				CharacterMaps.BorderStyleKeywords = new System.Collections.Generic.Dictionary<string, int>(10);
				// The numbers follow alphabetical keyword order and must stay in step with the
				// switch below; for example "inset" maps to 5, which the switch turns into
				// BorderStyle.Inset.
				CharacterMaps.BorderStyleKeywords.Add("dashed", 0);
				CharacterMaps.BorderStyleKeywords.Add("dotted", 1);
				CharacterMaps.BorderStyleKeywords.Add("double", 2);
				CharacterMaps.BorderStyleKeywords.Add("groove", 3);
				CharacterMaps.BorderStyleKeywords.Add("hidden", 4);
				CharacterMaps.BorderStyleKeywords.Add("inset", 5);
				CharacterMaps.BorderStyleKeywords.Add("none", 6);
				CharacterMaps.BorderStyleKeywords.Add("outset", 7);
				CharacterMaps.BorderStyleKeywords.Add("ridge", 8);
				CharacterMaps.BorderStyleKeywords.Add("solid", 9);
			}
			int borderstyle;
			// An unknown keyword such as "wavy" misses the lookup and falls through to the
			// exception at the end.
			if (CharacterMaps.BorderStyleKeywords.TryGetValue(lowered, out borderstyle))
			{
				switch (borderstyle)
				{
					case 0:
						result = BorderStyle.Dashed;
						return true;
					case 1:
						result = BorderStyle.Dotted;
						return true;
					case 2:
						result = BorderStyle.Double;
						return true;
					case 3:
						result = BorderStyle.Groove;
						return true;
					case 4:
						result = BorderStyle.Hidden;
						return true;
					case 5:
						result = BorderStyle.Inset;
						return true;
					case 6:
						result = BorderStyle.None;
						return true;
					case 7:
						result = BorderStyle.Outset;
						return true;
					case 8:
						result = BorderStyle.Ridge;
						return true;
					case 9:
						result = BorderStyle.Solid;
						return true;
				}
			}
		}
		throw new ArgumentException("Is not a valid border style.");
	}

	public override bool ParseBorderStyleToken(TokenReader parser, out BorderStyle result)
	{
		// One token is consumed whether or not it is a border-style keyword.
		TokenType current = parser.PopToken();
		switch(current)
		{
			case TokenType.KeywordDouble:
				result = BorderStyle.Double;
				return true;
			case TokenType.KeywordInset:
				result = BorderStyle.Inset;
				return true;
			case TokenType.KeywordOutset:
				result = BorderStyle.Outset;
				return true;
			case TokenType.KeywordGroove:
				result = BorderStyle.Groove;
				return true;
			case TokenType.KeywordRidge:
				result = BorderStyle.Ridge;
				return true;
			case TokenType.KeywordSolid:
				result = BorderStyle.Solid;
				return true;
			case TokenType.KeywordHidden:
				result = BorderStyle.Hidden;
				return true;
			case TokenType.KeywordDashed:
				result = BorderStyle.Dashed;
				return true;
			case TokenType.KeywordDotted:
				result = BorderStyle.Dotted;
				return true;
			case TokenType.KeywordNone:
				result = BorderStyle.None;
				return true;
		}
		// None only fills the out parameter; the false return is what signals failure.
		result = BorderStyle.None;
		return false;
	}
}
