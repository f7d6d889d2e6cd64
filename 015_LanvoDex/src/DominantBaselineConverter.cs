/*
 * Converts the DominantBaseline enum to and from text. Format turns a value into its keyword
 * string. One TryParse maps a parser token's Kind to a value. The other TryParse lowercases a
 * string, looks it up in a name-to-index table and switches on that index. The table is shared
 * state in SymbolTables.NameIndex38, created on the first string parse and reused on every later
 * call.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class DominantBaselineConverter : ValueParser2<DominantBaseline> {
	/// <summary>
	/// Get string from given enum value.
	/// </summary>
	public override string Format(DominantBaseline value) {
		// Each enum member has its own case; some return StringConst fields and the rest pass
		// literal keywords through util.TXT, so output for a member comes from whichever of the
		// two its case uses.
		switch (value) {
			case DominantBaseline.Auto:
				return util.TXT("auto");
			case DominantBaseline.UseScript:
				return StringConst.attrValueUseScript;
			case DominantBaseline.NoChange:
				return StringConst.attrValueNoChange;
			case DominantBaseline.ResetSize:
				return StringConst.attrValueResetSize;
			case DominantBaseline.Alphabetic:
				return StringConst.attrValueAlphabetic;
			case DominantBaseline.Hanging:
				return util.TXT("hanging");
			case DominantBaseline.Ideographic:
				return util.TXT("ideographic");
			case DominantBaseline.Mathematical:
				return util.TXT("mathematical");
			case DominantBaseline.Central:
				return util.TXT("central");
			case DominantBaseline.Middle:
				return util.TXT("middle");
			case DominantBaseline.TextAfterEdge:
				return util.TXT("text-after-edge");
			case DominantBaseline.TextBeforeEdge:
				return util.TXT("text-before-edge");
		}

		// Reached only for a value with no case, such as an integer cast to DominantBaseline, so
		// adding an enum member without adding a case here makes formatting that member throw.
		throw new ArgumentException(util.TXT("internal error"));
	}

	/// <summary>
	/// Parse an enum value from token type
	/// </summary>
	public override bool TryParse(Token end, out DominantBaseline value) {
		// Only the token's Kind is read and its text is never consulted, so a keyword is
		// recognised solely by how the tokenizer classified it.
		TokenType tokenType = end.Kind;
		switch (tokenType) {
			case TokenType.KeywordAuto:
				value = DominantBaseline.Auto;
				return true;
			case TokenType.KeywordMiddle:
				value = DominantBaseline.Middle;
				return true;
			case TokenType.KeywordAlphabetic:
				value = DominantBaseline.Alphabetic;
				return true;
			case TokenType.KeywordUseScript:
				value = DominantBaseline.UseScript;
				return true;
			case TokenType.KeywordNoChange:
				value = DominantBaseline.NoChange;
				return true;
			case TokenType.KeywordResetSize:
				value = DominantBaseline.ResetSize;
				return true;
			case TokenType.KeywordHanging:
				value = DominantBaseline.Hanging;
				return true;
			case TokenType.KeywordIdeographic:
				value = DominantBaseline.Ideographic;
				return true;
			case TokenType.KeywordMathematical:
				value = DominantBaseline.Mathematical;
				return true;
			case TokenType.KeywordCentral:
				value = DominantBaseline.Central;
				return true;
			case TokenType.KeywordTextAfterEdge:
				value = DominantBaseline.TextAfterEdge;
				return true;
			case TokenType.KeywordTextBeforeEdge:
				value = DominantBaseline.TextBeforeEdge;
				return true;
		}

		// On an unrecognised kind the out value is still set to Auto, as C# requires, so callers
		// must test the return value to tell a genuine auto from a failed parse.
		value = DominantBaseline.Auto;
		return false;
	}

	/// <summary>
	/// Convert string.
	/// </summary>
	public override bool TryParse(string value, out DominantBaseline result) {
		// Lowercasing first means inputs that differ only in case, such as "Central" and
		// "CENTRAL", look up the same key.
		string text = value.ToLower();
		if (text != null) {
			// The table is built once, on the first string parse, and stored in
			// SymbolTables.NameIndex38; later calls skip construction and reuse it.
			if (SymbolTables.NameIndex38 == null) {
				// Capacity 12 matches the twelve entries; each key maps to an index from 0 to 11
				// that the switch below turns into the enum value, so an entry added here needs a
				// matching case there.
				Dictionary<string, int> dictionary = new Dictionary<string, int>(12)
				{
					{
						StringConst.attrValueAuto,
						0
					},
					{
						StringConst.attrValueUseScript,
						1
					},
					{
						StringConst.attrValueNoChange,
						2
					},
					{
						StringConst.attrValueResetSize,
						3
					},
					{
						StringConst.attrValueAlphabetic,
						4
					},
					{
						StringConst.attrValueHanging,
						5
					},
					{
						StringConst.attrValueIdeographic,
						6
					},
					{
						StringConst.attrValueMathematical,
						7
					},
					{
						StringConst.attrValueCentral,
						8
					},
					{
						StringConst.attrValueMiddle,
						9
					},
					{
						StringConst.attrValueTextAfterEdge,
						10
					},
					{
						StringConst.attrValueTextBeforeEdge,
						11
					}
				};
				SymbolTables.NameIndex38 = dictionary;
			}

			int index;
			// Example: an input whose lowercase form equals StringConst.attrValueMiddle yields
			// index 9, which the switch maps to DominantBaseline.Middle.
			if (SymbolTables.NameIndex38.TryGetValue(text, out index)) {
				switch (index) {
					case 0:
						result = DominantBaseline.Auto;
						return true;
					case 1:
						result = DominantBaseline.UseScript;
						return true;
					case 2:
						result = DominantBaseline.NoChange;
						return true;
					case 3:
						result = DominantBaseline.ResetSize;
						return true;
					case 4:
						result = DominantBaseline.Alphabetic;
						return true;
					case 5:
						result = DominantBaseline.Hanging;
						return true;
					case 6:
						result = DominantBaseline.Ideographic;
						return true;
					case 7:
						result = DominantBaseline.Mathematical;
						return true;
					case 8:
						result = DominantBaseline.Central;
						return true;
					case 9:
						result = DominantBaseline.Middle;
						return true;
					case 10:
						result = DominantBaseline.TextAfterEdge;
						return true;
					case 11:
						result = DominantBaseline.TextBeforeEdge;
						return true;
				}
			}
		}

		// Unlike the token overload, a string not found in the table throws ArgumentException
		// instead of returning false, so this overload never returns false.
		throw new ArgumentException(util.TXT("internal error"));
	}
}
