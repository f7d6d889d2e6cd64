/*
 * Converts AlignmentBaseline members to and from two other forms through three overloads of
 * __n5feceb66ffc86f38d952786c: from the enum to the result of PdfNamedAction.b, from a parsed
 * CssTerm by its token type, and from a string by a lowercase table lookup. The string overload
 * builds a dictionary on its first call, keeps it in KeywordTable.apcj and reuses it afterwards,
 * so the overloads need no call order. Each overload handles unknown input its own way: the enum
 * and string overloads throw ArgumentException, while the term overload returns false.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591

internal class AlignmentBaselineConverter : EnumConverterBase<LanvoDex.General.Paper.Css.Model.AlignmentBaseline>
{
	/// <summary>
	/// Each of the twelve members has its own case; any other value, such as an integer cast to the
	/// enum, falls out of the switch to the throw below.
	/// </summary>
	public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.AlignmentBaseline value)
	{
		int num = 11;
		switch (value)
		{
			case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", num);
				}
			case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.UseScript:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", num);
				}
			case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.BeforeEdge:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", num);
				}
			case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextBeforeEdge:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", num);
				}
			case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.AfterEdge:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", num);
				}
			case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextAfterEdge:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", num);
				}
			case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Central:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", num);
				}
			case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Middle:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", num);
				}
			case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Ideographic:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", num);
				}
			case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Alphabetic:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", num);
				}
			case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Hanging:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", num);
				}
			case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Mathematical:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", num);
				}
		}
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11));
	}

	/// <summary>
	/// Only the token type from term.wjk() is matched, so only the twelve keyword token types map
	/// to a member; no text of the term is read here.
	/// </summary>
	public override bool __n5feceb66ffc86f38d952786c(CssTerm term, out LanvoDex.General.Paper.Css.Model.AlignmentBaseline result)
	{
		switch (term.wjk())
		{
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline:
				result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUseScript:
				result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.UseScript;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBeforeEdge:
				result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.BeforeEdge;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextBeforeEdge:
				result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextBeforeEdge;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAfterEdge:
				result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.AfterEdge;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextAfterEdge:
				result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextAfterEdge;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCentral:
				result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Central;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMiddle:
				result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Middle;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIdeographic:
				result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Ideographic;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlphabetic:
				result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Alphabetic;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHanging:
				result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Hanging;
				return true;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMathematical:
				result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Mathematical;
				return true;
		}
		// Any other token type leaves result as Baseline and returns false, so callers must check
		// the return value before using result.
		result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline;
		return false;
	}

	/// <summary>
	/// Unlike the term overload, this one never returns false: it either returns true with a member
	/// or throws ArgumentException.
	/// </summary>
	public override bool __n5feceb66ffc86f38d952786c(string value, out LanvoDex.General.Paper.Css.Model.AlignmentBaseline result)
	{
		int num = 5;
		// Lowercasing first makes inputs that differ only in letter case produce the same lookup
		// key; ToLower() with no argument follows the current culture's casing rules.
		string key = value.ToLower();
		if (key != null)
		{
			// The table is built on the first call and stored in the static KeywordTable.apcj, so
			// later calls skip construction and share one instance.
			if (KeywordTable.apcj == null)
			{
				// The capacity of 12 matches the twelve entries added below, and the keys must be
				// distinct, because Dictionary.Add throws ArgumentException on a repeated key.
				Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", num), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", num), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", num), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", num), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", num), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", num), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", num), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", num), 7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", num), 8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", num), 9);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", num), 10);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", num), 11);
				// The field is assigned only after every entry has been added, so if an Add
				// throws, the field stays null and the next call rebuilds the table.
				KeywordTable.apcj = dictionary;
			}
			int index;
			if (KeywordTable.apcj.TryGetValue(key, out index))
			{
				// The stored integer is an index, not the enum value: index 7, for example, yields
				// AlignmentBaseline.Middle, so the order of the Add calls decides which key means
				// which member.
				switch (index)
				{
				case 0:
					result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline;
					return true;
				case 1:
					result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.UseScript;
					return true;
				case 2:
					result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.BeforeEdge;
					return true;
				case 3:
					result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextBeforeEdge;
					return true;
				case 4:
					result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.AfterEdge;
					return true;
				case 5:
					result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextAfterEdge;
					return true;
				case 6:
					result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Central;
					return true;
				case 7:
					result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Middle;
					return true;
				case 8:
					result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Ideographic;
					return true;
				case 9:
					result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Alphabetic;
					return true;
				case 10:
					result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Hanging;
					return true;
				case 11:
					result = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Mathematical;
					return true;
				}
			}
		}
		// This is reached when the lowercased key is not in the table, so unknown text throws
		// instead of returning false.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", num));
	}
}
