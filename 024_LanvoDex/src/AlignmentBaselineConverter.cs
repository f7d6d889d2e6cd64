/*
 * Converts AlignmentBaseline values to and from text in three ways: enum to string, the current
 * token of a TokenReader to enum, and a string to enum through a keyword dictionary. The string
 * path uses a static table stored on KeywordTable, filled on first use with integer indices that a
 * switch then maps to enum members. The token overload signals an unknown keyword by returning
 * false, while the other two overloads throw ArgumentException on input they cannot match.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AlignmentBaselineConverter : sprឿ<AlignmentBaseline>
{
	public override string Convert(AlignmentBaseline A_0)
	{
		// Each of the twelve named members returns its own keyword text; any other value, such as
		// an integer cast to the enum, falls out of the switch to the throw.
		switch (A_0)
		{
		case AlignmentBaseline.Baseline:
			return "";
		case AlignmentBaseline.UseScript:
			return "";
		case AlignmentBaseline.BeforeEdge:
			return "";
		case AlignmentBaseline.TextBeforeEdge:
			return "";
		case AlignmentBaseline.AfterEdge:
			return "";
		case AlignmentBaseline.TextAfterEdge:
			return "";
		case AlignmentBaseline.Central:
			return "";
		case AlignmentBaseline.Middle:
			return "";
		case AlignmentBaseline.Ideographic:
			return "";
		case AlignmentBaseline.Alphabetic:
			return "";
		case AlignmentBaseline.Hanging:
			return "";
		case AlignmentBaseline.Mathematical:
			return "";
		}
		throw new ArgumentException("");
	}

	public override bool Convert(TokenReader A_0, out AlignmentBaseline A_1)
	{
		// Maps each recognised keyword TokenType straight to the enum member of the same name,
		// without any string comparison.
		switch (A_0.ᜅ())
		{
		case TokenType.KeywordCentral:
			A_1 = AlignmentBaseline.Central;
			return true;
		case TokenType.KeywordTextBeforeEdge:
			A_1 = AlignmentBaseline.TextBeforeEdge;
			return true;
		case TokenType.KeywordAlphabetic:
			A_1 = AlignmentBaseline.Alphabetic;
			return true;
		case TokenType.KeywordTextAfterEdge:
			A_1 = AlignmentBaseline.TextAfterEdge;
			return true;
		case TokenType.KeywordHanging:
			A_1 = AlignmentBaseline.Hanging;
			return true;
		case TokenType.KeywordBeforeEdge:
			A_1 = AlignmentBaseline.BeforeEdge;
			return true;
		case TokenType.KeywordIdeographic:
			A_1 = AlignmentBaseline.Ideographic;
			return true;
		case TokenType.KeywordMathematical:
			A_1 = AlignmentBaseline.Mathematical;
			return true;
		case TokenType.KeywordBaseline:
			A_1 = AlignmentBaseline.Baseline;
			return true;
		case TokenType.KeywordUseScript:
			A_1 = AlignmentBaseline.UseScript;
			return true;
		case TokenType.KeywordMiddle:
			A_1 = AlignmentBaseline.Middle;
			return true;
		case TokenType.KeywordAfterEdge:
			A_1 = AlignmentBaseline.AfterEdge;
			return true;
		default:
			// An out parameter must be assigned before returning, so Baseline is set as a
			// placeholder; callers should rely on the false result instead.
			A_1 = AlignmentBaseline.Baseline;
			return false;
		}
	}

	public override bool Convert(string A_0, out AlignmentBaseline A_1)
	{
		int num;
		// Lowercasing with the current culture makes the dictionary lookup case-insensitive.
		string key = A_0.ToLower();
		if (key != null)
		{
			// The table is built only when the static field is still null and is reused by later
			// calls, with indices 0 to 11 in the same order as the enum cases below.
			if (KeywordTable.ᢖ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
				dictionary.Add("", 0);
				dictionary.Add("", 1);
				dictionary.Add("", 2);
				dictionary.Add("", 3);
				dictionary.Add("", 4);
				dictionary.Add("", 5);
				dictionary.Add("", 6);
				dictionary.Add("", 7);
				dictionary.Add("", 8);
				dictionary.Add("", 9);
				dictionary.Add("", 10);
				dictionary.Add("", 11);
				KeywordTable.ᢖ = dictionary;
			}
			// A key missing from the table, or an index outside 0 to 11, reaches the throw at the
			// end rather than returning false as the token overload does.
			if (KeywordTable.ᢖ.TryGetValue(key, out num))
			{
				switch (num)
				{
				case 0:
					A_1 = AlignmentBaseline.Baseline;
					return true;
				case 1:
					A_1 = AlignmentBaseline.UseScript;
					return true;
				case 2:
					A_1 = AlignmentBaseline.BeforeEdge;
					return true;
				case 3:
					A_1 = AlignmentBaseline.TextBeforeEdge;
					return true;
				case 4:
					A_1 = AlignmentBaseline.AfterEdge;
					return true;
				case 5:
					A_1 = AlignmentBaseline.TextAfterEdge;
					return true;
				case 6:
					A_1 = AlignmentBaseline.Central;
					return true;
				case 7:
					A_1 = AlignmentBaseline.Middle;
					return true;
				case 8:
					A_1 = AlignmentBaseline.Ideographic;
					return true;
				case 9:
					A_1 = AlignmentBaseline.Alphabetic;
					return true;
				case 10:
					A_1 = AlignmentBaseline.Hanging;
					return true;
				case 11:
					A_1 = AlignmentBaseline.Mathematical;
					return true;
				}
			}
		}
		throw new ArgumentException("");
	}
}
