/// <summary>
/// Converts the AlignmentAdjust enum to and from CSS text for its base converter type. ToText turns
/// each of the twelve enum members into a string from PdfNamedAction.GetString. TryRead looks only
/// at the current token type of a CssTokenReader and picks the matching member. TryParse lowercases
/// a plain string and looks it up in a keyword dictionary stored on CssKeywordTable. That
/// dictionary is shared static state, built by the first TryParse call and reused by every later
/// call.
/// </summary>
internal class AlignmentAdjustConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.AlignmentAdjust> {
	/// <summary>
	/// Each case returns straight from the switch. Only an enum value outside the twelve listed
	/// members, such as one made by casting an int, falls through to the throw below.
	/// </summary>
	public override string ToText(LanvoDex.General.Paper.Css.Model.AlignmentAdjust value) {
		switch (value) {
		case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Auto: {
				return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
			}
		case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Baseline: {
				return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
			}
		case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Middle: {
				return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
			}
		case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.BeforeEdge: {
				return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
			}
		case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.AfterEdge: {
				return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
			}
		case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.TextBeforeEdge: {
				return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
			}
		case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.TextAfterEdge: {
				return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
			}
		case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Ideographic: {
				return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
			}
		case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Alphabetic: {
				return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
			}
		case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Hanging: {
				return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
			}
		case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Mathematical: {
				return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
			}
		case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Central: {
				return LanvoDex.Actions.PdfNamedAction.GetString("", 8);
			}
		}
		// Reached only for an unlisted enum value, so callers get an ArgumentException rather than
		// an empty or default string.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", 8));
	}
	/// <summary>
	/// The method only calls GetTokenType, so the caller decides when to move the reader on. Each
	/// of the twelve keyword token types maps to the member of the same name.
	/// </summary>
	public override bool TryRead(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.AlignmentAdjust result) {
		switch (reader.GetTokenType()) {
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto: {
				result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Auto;
                return true;
			}
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline: {
				result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Baseline;
                return true;
			}
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMiddle: {
				result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Middle;
                return true;
			}
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBeforeEdge: {
				result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.BeforeEdge;
                return true;
			}
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAfterEdge: {
				result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.AfterEdge;
                return true;
			}
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextBeforeEdge: {
				result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.TextBeforeEdge;
                return true;
			}
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextAfterEdge: {
				result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.TextAfterEdge;
                return true;
			}
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIdeographic: {
				result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Ideographic;
                return true;
			}
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlphabetic: {
				result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Alphabetic;
                return true;
			}
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHanging: {
				result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Hanging;
                return true;
			}
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMathematical: {
				result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Mathematical;
                return true;
			}
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCentral: {
				result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Central;
                return true;
			}
		}
		// A token type that is not a keyword gives Auto together with false. Callers must test the
		// return value, because Auto is also a valid match.
		result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Auto;
		return false;
	}
	/// <summary>
	/// Unlike TryRead, this method never returns false: a keyword that is not found ends in the
	/// ArgumentException below, so callers must catch it. The text must not be null, because
	/// ToLower is called on it first.
	/// </summary>
	public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.AlignmentAdjust result) {
		// Lowercasing means lookups succeed only against lowercase dictionary keys, whatever the
		// casing of the input text.
		string keyword = text.ToLower();
		if (keyword != null) {
			// The map is built lazily on the first call and then stays on CssKeywordTable for
			// every later call. Its value is checked for null only here.
			if (CssKeywordTable.AlignmentAdjustMap == null) {
				// Twelve entries, one for each member, so the capacity of 12 fits exactly. Each
				// key maps to an index from 0 to 11 that the switch below reads.
				CssKeywordTable.AlignmentAdjustMap = new System.Collections.Generic.Dictionary<string, int>(12) {
					{ LanvoDex.Actions.PdfNamedAction.GetString("", 1), 0 }, { LanvoDex.Actions.PdfNamedAction.GetString("", 1), 1 }, { LanvoDex.Actions.PdfNamedAction.GetString("", 1), 2 }, { LanvoDex.Actions.PdfNamedAction.GetString("", 1), 3 }, { LanvoDex.Actions.PdfNamedAction.GetString("", 1), 4 }, { LanvoDex.Actions.PdfNamedAction.GetString("", 1), 5 }, { LanvoDex.Actions.PdfNamedAction.GetString("", 1), 6 }, { LanvoDex.Actions.PdfNamedAction.GetString("", 1), 7 }, { LanvoDex.Actions.PdfNamedAction.GetString("", 1), 8 }, { LanvoDex.Actions.PdfNamedAction.GetString("", 1), 9 }, { LanvoDex.Actions.PdfNamedAction.GetString("", 1), 10 }, { LanvoDex.Actions.PdfNamedAction.GetString("", 1), 11 }
				};
			}
			int index;
			// TryGetValue leaves index at 0 when the key is missing, but that value is never used,
			// because the switch runs only on a hit.
			if (CssKeywordTable.AlignmentAdjustMap.TryGetValue(keyword, out index)) {
				// These indices follow the dictionary's order, not the order of the switches
				// above. For example, index 4 gives Central and index 5 gives Middle, so adding or
				// reordering an entry means changing both the dictionary and this switch together.
				switch (index) {
				case 0: {
						result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Auto;
						return true;
					}
				case 1: {
						result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Baseline;
						return true;
					}
				case 2: {
						result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.BeforeEdge;
						return true;
					}
				case 3: {
						result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.TextBeforeEdge;
						return true;
					}
				case 4: {
						result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Central;
						return true;
					}
				case 5: {
						result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Middle;
						return true;
					}
				case 6: {
						result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.AfterEdge;
						return true;
					}
				case 7: {
						result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.TextAfterEdge;
						return true;
					}
				case 8: {
						result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Ideographic;
						return true;
					}
				case 9: {
						result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Alphabetic;
						return true;
					}
				case 10: {
						result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Hanging;
						return true;
					}
				case 11: {
						result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Mathematical;
						return true;
					}
				}
			}
		}
		// Reached when the lowercased keyword has no entry in the map.
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.GetString("", 1));
	}
}
