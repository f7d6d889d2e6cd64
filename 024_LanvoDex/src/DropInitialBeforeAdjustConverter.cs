/*
 * Converts the six drop-initial-before-adjust keywords between tokens, CSS names and enum values.
 * TryParseToken maps one keyword token from a TokenReader to the enum, and ToName turns a value
 * back into its hyphenated CSS name. TryParse matches text through a keyword-to-index dictionary
 * that it builds on first use and stores in KeywordTable.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class DropInitialBeforeAdjustConverter : KeywordConverter<DropInitialBeforeAdjust>
{
	/// <summary>
	/// Reads a single token type and maps each recognised keyword token to its enum value,
	/// returning true for those.
	/// </summary>
	public override bool TryParseToken(TokenReader reader, out DropInitialBeforeAdjust result)
	{
		TokenType tokenType = reader.ReadTokenType();
		if (tokenType == TokenType.KeywordMiddle)
		{
			result = DropInitialBeforeAdjust.Middle;
			return true;
		}
		switch (tokenType)
		{
		case TokenType.KeywordHanging:
			result = DropInitialBeforeAdjust.Hanging;
			return true;
		case TokenType.KeywordIdeographic:
		case TokenType.KeywordTextAfterEdge:
			result = DropInitialBeforeAdjust.BeforeEdge;
			return false;
		case TokenType.KeywordMathematical:
			result = DropInitialBeforeAdjust.Mathematical;
			return true;
		case TokenType.KeywordCentral:
			result = DropInitialBeforeAdjust.Central;
			return true;
		case TokenType.KeywordTextBeforeEdge:
			result = DropInitialBeforeAdjust.TextBeforeEdge;
			return true;
		case TokenType.KeywordBeforeEdge:
			result = DropInitialBeforeAdjust.BeforeEdge;
			return true;
		}
		// Any unmatched token leaves result at BeforeEdge and returns false, so callers must check
		// the return value rather than trust the result.
		result = DropInitialBeforeAdjust.BeforeEdge;
		return false;
	}

	/// <summary>
	/// Gives the CSS name for each of the six enum values; any other value throws.
	/// </summary>
	public override string ToName(DropInitialBeforeAdjust value)
	{
		switch (value)
		{
		case DropInitialBeforeAdjust.Central:
			return "central";
		case DropInitialBeforeAdjust.Hanging:
			return "hanging";
		case DropInitialBeforeAdjust.BeforeEdge:
			return "before-edge";
		case DropInitialBeforeAdjust.Middle:
			return "middle";
		case DropInitialBeforeAdjust.Mathematical:
			return "mathematical";
		case DropInitialBeforeAdjust.TextBeforeEdge:
			return "text-before-edge";
		}
		throw new ArgumentException("");
	}

	public override bool TryParse(string text, out DropInitialBeforeAdjust result)
	{
		// Lowercasing makes matching case-insensitive: "Text-Before-Edge" becomes
		// "text-before-edge", finds index 1 and yields TextBeforeEdge.
		string key = text.ToLower();
		// The dictionary is created only when the shared field is null, so later calls reuse the
		// stored table.
		if (KeywordTable.DropInitialBeforeAdjustKeywords == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6)
			{
				{
					"before-edge",
					0
				},
				{
					"text-before-edge",
					1
				},
				{
					"central",
					2
				},
				{
					"middle",
					3
				},
				{
					"hanging",
					4
				},
				{
					"mathematical",
					5
				}
			};
			KeywordTable.DropInitialBeforeAdjustKeywords = dictionary;
		}
		int index;
		if (!KeywordTable.DropInitialBeforeAdjustKeywords.TryGetValue(key, out index))
		{
			// Unknown text throws instead of returning false, so this method either returns true
			// or throws.
			throw new ArgumentException("");
		}
		// These cases must stay in step with the index values in the dictionary above.
		switch (index)
		{
		case 0:
			result = DropInitialBeforeAdjust.BeforeEdge;
			return true;
		case 1:
			result = DropInitialBeforeAdjust.TextBeforeEdge;
			return true;
		case 2:
			result = DropInitialBeforeAdjust.Central;
			return true;
		case 3:
			result = DropInitialBeforeAdjust.Middle;
			return true;
		case 4:
			result = DropInitialBeforeAdjust.Hanging;
			return true;
		case 5:
			result = DropInitialBeforeAdjust.Mathematical;
			return true;
		}
		throw new ArgumentException("");
	}
}
