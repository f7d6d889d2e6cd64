/*
 * Converts the DropInitialBeforeAdjust enum to and from text, in the same shape as
 * DominantBaselineConverter. Format returns a keyword string for each value, and the token
 * TryParse maps a token Kind. The string TryParse lowercases the input and resolves it through a
 * six-entry name-to-index table cached in SymbolTables.NameIndex37.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class DropInitialBeforeAdjustConverter : ValueParser2<DropInitialBeforeAdjust> {
	/// <summary>
	/// Get string from given enum value.
	/// </summary>
	public override string Format(DropInitialBeforeAdjust value) {
		switch (value) {
			case DropInitialBeforeAdjust.BeforeEdge:
				return util.TXT("before-edge");
			case DropInitialBeforeAdjust.TextBeforeEdge:
				return util.TXT("text-before-edge");
			case DropInitialBeforeAdjust.Central:
				return util.TXT("central");
			case DropInitialBeforeAdjust.Middle:
				return util.TXT("middle");
			case DropInitialBeforeAdjust.Hanging:
				return util.TXT("hanging");
			case DropInitialBeforeAdjust.Mathematical:
				return util.TXT("mathematical");
		}

		// Any value without a case, including one cast from an out-of-range integer, ends here
		// with an ArgumentException.
		throw new ArgumentException(util.TXT("internal error"));
	}

	/// <summary>
	/// Parse an enum value from token type
	/// </summary>
	public override bool TryParse(Token end, out DropInitialBeforeAdjust value) {
		// As in the other converters, only the tokenizer's Kind decides the match; the token text
		// plays no part.
		TokenType tokenType = end.Kind;
		switch (tokenType) {
			case TokenType.KeywordMiddle:
				value = DropInitialBeforeAdjust.Middle;
				return true;
			case TokenType.KeywordHanging:
				value = DropInitialBeforeAdjust.Hanging;
				return true;
			case TokenType.KeywordMathematical:
				value = DropInitialBeforeAdjust.Mathematical;
				return true;
			case TokenType.KeywordCentral:
				value = DropInitialBeforeAdjust.Central;
				return true;
			case TokenType.KeywordTextBeforeEdge:
				value = DropInitialBeforeAdjust.TextBeforeEdge;
				return true;
			case TokenType.KeywordBeforeEdge:
				value = DropInitialBeforeAdjust.BeforeEdge;
				return true;
		}

		// BeforeEdge is only the value the out parameter needs on failure; the false return is
		// what signals that no keyword matched.
		value = DropInitialBeforeAdjust.BeforeEdge;
		return false;
	}

	/// <summary>
	/// Convert string.
	/// </summary>
	public override bool TryParse(string value, out DropInitialBeforeAdjust result) {
		string text = value.ToLower();
		if (text != null) {
			// Built lazily on first use and kept in SymbolTables.NameIndex37 for later calls;
			// indices 0 to 5 must stay in step with the switch cases below.
			if (SymbolTables.NameIndex37 == null) {
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6)
				{
					{
						StringConst.attrValueBeforeEdge,
						0
					},
					{
						StringConst.attrValueTextBeforeEdge,
						1
					},
					{
						StringConst.attrValueCentral,
						2
					},
					{
						StringConst.attrValueMiddle,
						3
					},
					{
						StringConst.attrValueHanging,
						4
					},
					{
						StringConst.attrValueMathematical,
						5
					}
				};
				SymbolTables.NameIndex37 = dictionary;
			}

			int index;
			// Example: an input lowercasing to StringConst.attrValueHanging gets index 4 and
			// returns DropInitialBeforeAdjust.Hanging.
			if (SymbolTables.NameIndex37.TryGetValue(text, out index)) {
				switch (index) {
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
			}
		}

		// A string missing from the table throws instead of returning false.
		throw new ArgumentException(util.TXT("internal error"));
	}
}
