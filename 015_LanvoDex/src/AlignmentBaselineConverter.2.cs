/*
 * Converts AlignmentBaseline values to and from text. Write maps each of the twelve values to a
 * string from PdfNamedAction.b. TryRead maps one keyword token from a TokenReader to a value.
 * TryParse lowercases a string and looks it up in a dictionary that is built once and shared
 * through CharacterMaps.AlignmentBaselineLookup. That dictionary stores indices 0 to 11 in the
 * same order as Write's cases, and a switch turns each index back into its enum value.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AlignmentBaselineConverter : CssEnumConverter<AlignmentBaseline>
{
	/// <summary>
	/// Each named value has its own case; any other value, such as an integer cast to
	/// AlignmentBaseline, falls through to the throw.
	/// </summary>
	public override string Write(AlignmentBaseline value)
	{
		switch (value)
		{
		case AlignmentBaseline.Baseline:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case AlignmentBaseline.UseScript:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case AlignmentBaseline.BeforeEdge:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case AlignmentBaseline.TextBeforeEdge:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case AlignmentBaseline.AfterEdge:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case AlignmentBaseline.TextAfterEdge:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case AlignmentBaseline.Central:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case AlignmentBaseline.Middle:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case AlignmentBaseline.Ideographic:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case AlignmentBaseline.Alphabetic:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case AlignmentBaseline.Hanging:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case AlignmentBaseline.Mathematical:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
	}

	/// <summary>
	/// Reads one token type from reader and maps each keyword token directly to the value of the
	/// same name, so no string comparison is made on this path.
	/// </summary>
	public override bool TryRead(TokenReader reader, out AlignmentBaseline result)
	{
		TokenType tokenType = reader.ReadTokenType();
		switch (tokenType)
		{
		case TokenType.KeywordBaseline:
			result = AlignmentBaseline.Baseline;
			return true;
		case TokenType.KeywordMiddle:
			result = AlignmentBaseline.Middle;
			return true;
		case TokenType.KeywordAlphabetic:
			result = AlignmentBaseline.Alphabetic;
			return true;
		case TokenType.KeywordUseScript:
			result = AlignmentBaseline.UseScript;
			return true;
		case TokenType.KeywordHanging:
			result = AlignmentBaseline.Hanging;
			return true;
		case TokenType.KeywordIdeographic:
			result = AlignmentBaseline.Ideographic;
			return true;
		case TokenType.KeywordMathematical:
			result = AlignmentBaseline.Mathematical;
			return true;
		case TokenType.KeywordCentral:
			result = AlignmentBaseline.Central;
			return true;
		case TokenType.KeywordTextAfterEdge:
			result = AlignmentBaseline.TextAfterEdge;
			return true;
		case TokenType.KeywordTextBeforeEdge:
			result = AlignmentBaseline.TextBeforeEdge;
			return true;
		case TokenType.KeywordBeforeEdge:
			result = AlignmentBaseline.BeforeEdge;
			return true;
		case TokenType.KeywordAfterEdge:
			result = AlignmentBaseline.AfterEdge;
			return true;
		// result gets Baseline here only because an out parameter must be assigned; callers must
		// go by the false return, not by result.
		default:
			result = AlignmentBaseline.Baseline;
			return false;
		}
	}

	/// <summary>
	/// The input is lowercased before lookup, so the stored keys must match the lowercased form; a
	/// null value throws at ToLower.
	/// </summary>
	public override bool TryParse(string value, out AlignmentBaseline result)
	{
		string text = value.ToLower();
		// The lookup is built on first use and kept in CharacterMaps, so later calls reuse the
		// same dictionary.
		if (CharacterMaps.AlignmentBaselineLookup == null)
		{
			// The capacity of 12 matches the twelve entries added below; Dictionary.Add throws
			// ArgumentException if two keys are equal.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 0);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 1);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 2);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 3);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 4);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 5);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 6);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 7);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 8);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 9);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 10);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 11);
			CharacterMaps.AlignmentBaselineLookup = dictionary;
		}
		// index is the entry's position in the lookup, which the switch below translates into an
		// enum value.
		int index;
		if (CharacterMaps.AlignmentBaselineLookup.TryGetValue(text, out index))
		{
			// The indices follow the order of Write's cases; for example, a key stored with 7
			// resolves to Middle and one stored with 11 resolves to Mathematical.
			switch (index)
			{
			case 0:
				result = AlignmentBaseline.Baseline;
				return true;
			case 1:
				result = AlignmentBaseline.UseScript;
				return true;
			case 2:
				result = AlignmentBaseline.BeforeEdge;
				return true;
			case 3:
				result = AlignmentBaseline.TextBeforeEdge;
				return true;
			case 4:
				result = AlignmentBaseline.AfterEdge;
				return true;
			case 5:
				result = AlignmentBaseline.TextAfterEdge;
				return true;
			case 6:
				result = AlignmentBaseline.Central;
				return true;
			case 7:
				result = AlignmentBaseline.Middle;
				return true;
			case 8:
				result = AlignmentBaseline.Ideographic;
				return true;
			case 9:
				result = AlignmentBaseline.Alphabetic;
				return true;
			case 10:
				result = AlignmentBaseline.Hanging;
				return true;
			case 11:
				result = AlignmentBaseline.Mathematical;
				return true;
			}
		}
		// A string that is not in the lookup ends here with an ArgumentException, so every path
		// that returns from TryParse returns true.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
	}
}
