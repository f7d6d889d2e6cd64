/// <summary>
/// Builds up to two content fragments from a DOM element. One comes from a cleaned attribute value.
/// The other comes from a style string that a subclass assembles from the element's attributes, and
/// sometimes from an ancestor's. Create picks the subclass by the upper-cased element prefix, using
/// a static keyword table that is filled on first use; any other prefix gets the base class, whose
/// empty style makes BuildResolvedLabel return null. Both builders return null when they have
/// nothing to emit, so callers must check for null.
/// </summary>
internal class PageLabelBase {
	/// <summary>
	/// The wrapped node, set once in the constructor; every attribute lookup in the subclasses goes
	/// through it.
	/// </summary>
	protected readonly DomNode2 element;

	protected PageLabelBase(DomNode2 A_0) {
		element = A_0;
	}

	/// <summary>
	/// Returns null when the cleaned value is empty. Otherwise it wraps prefix, delimiter, value
	/// and delimiter into a ResolvedFragment.
	/// </summary>
	public ContentFragment BuildLoadedLabel() {
		string value = GetCleanValue();
		if (string.IsNullOrEmpty(value)) {
			return null;
		}
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.Append(element.GetPrefix()).Append(LanvoDex.Actions.PdfNamedAction.b("", 3)).Append(value).Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
		return new ResolvedFragment(builder.ToString());
	}

	protected virtual string BuildStyle() {
		return string.Empty;
	}

	/// <summary>
	/// Same shape as BuildLoadedLabel, but it is driven by the virtual BuildStyle and yields a
	/// DynamicLabel. A subclass that finds none of its attributes set also produces an empty style,
	/// and so null here.
	/// </summary>
	public ContentFragment BuildResolvedLabel() {
		string style = this.BuildStyle();
		if (string.IsNullOrEmpty(style)) {
			return null;
		}
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.Append(element.GetPrefix()).Append(LanvoDex.Actions.PdfNamedAction.b("", 8)).Append(style).Append(LanvoDex.Actions.PdfNamedAction.b("", 8));
		return new DynamicLabel(builder.ToString());
	}

	/// <summary>
	/// A missing attribute becomes an empty string rather than null, so the single IsNullOrEmpty
	/// check in BuildLoadedLabel covers both cases.
	/// </summary>
	private string GetCleanValue() {
		string value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 12));
		if (value != null) {
			return value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		return string.Empty;
	}

	/// <summary>
	/// The loop stops at the first character outside 0-9, a-f and A-F: "1aF" gives true, while
	/// "12g" stops at index 2 and gives false. An empty string gives true, which is why every
	/// caller also requires length 3 or 6.
	/// </summary>
	protected static bool IsHexValue(string value) {
		bool isHex = true;
		for (int index = 0; index < value.Length && isHex; index++) {
			char ch = value[index];
			isHex = (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
		}
		return isHex;
	}

	public static PageLabelBase Create(DomNode2 A_0) {
		// Upper-casing the prefix lets the lookup match the table keys whatever the case of the
		// source markup.
		string name = A_0.GetPrefix().ToUpper();
		if (name != null) {
			// The table is built only on the first call and kept in the shared static
			// KeywordTables.LookupTable088; later calls reuse it.
			if (KeywordTables.LookupTable088 == null) {
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 5);
				KeywordTables.LookupTable088 = dictionary;
			}
			int index;
			// Indices 0 and 1 both select ArabicLabel, and 3 and 4 both select RomanLabel. A
			// prefix not in the table falls through to the base class below.
			if (KeywordTables.LookupTable088.TryGetValue(name, out index)) {
				switch (index) {
				case 0:
				case 1:
					return new PageLabelBase.ArabicLabel(A_0);
				case 2:
					return new PageLabelBase.AlphaLabel(A_0);
				case 3:
				case 4:
					return new PageLabelBase.RomanLabel(A_0);
				case 5:
					return new PageLabelBase.SimpleLabel(A_0);
				}
			}
		}
		return new PageLabelBase(A_0);
	}

	/// <summary>
	/// Builds its style from three attributes read in a fixed order, each appended only when
	/// non-empty.
	/// </summary>
	private class ArabicLabel : PageLabelBase {
		internal ArabicLabel(DomNode2 A_0) : base(A_0) {
		}

		protected override string BuildStyle() {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			string value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 9));
			if (!string.IsNullOrEmpty(value)) {
				// When the pattern matches, only the matched part of the value is formatted;
				// otherwise the raw value is used.
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(LanvoDex.Actions.PdfNamedAction.b("", 9), System.Text.RegularExpressions.RegexOptions.Compiled);
				System.Text.RegularExpressions.Match match = regex.Match(value);
				if (match.Success) {
					builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 9), (object)match.Value);
				} else {
					builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 9), (object)value);
				}
			}
			value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 9));
			if (!string.IsNullOrEmpty(value)) {
				// Only the first numeric term is examined. A leading '+' or '-' marks the size as
				// relative, and a relative size is added to 3, so a parsed 2 becomes MapSize(5).
				// An absolute 2 becomes MapSize(2).
				PropertyValue2 terms = ValueTermFactory.CreateNumericTerms(value, ValueTermFactory.NumberType.Number);
				if (terms.MoveNext()) {
					char sign = terms.__nd4735e3a265e16eee03f5971().zct()[0];
					bool relative = sign.Equals('-') || sign.Equals('+');
					int size = (int)new NumberParser2(true).__n5feceb66ffc86f38d952786c(terms.__nd4735e3a265e16eee03f5971()).kbx();
					if (relative) {
						value = MapSize(3 + size);
					} else {
						value = MapSize(size);
					}
				}
				// If no numeric term was found, the raw attribute text is formatted unchanged
				// instead of a mapped size.
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 9), (object)value);
			}
			value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 9));
			if (!string.IsNullOrEmpty(value)) {
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 9), (object)value);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Sizes 1 through 7 each have their own case. Anything above 7 (for example a relative 3 +
		/// 6 = 9) takes the first fallback, and 0 or a negative value takes the last one.
		/// </summary>
		private static string MapSize(int A_0) {
			switch (A_0) {
			case 1:
				return LanvoDex.Actions.PdfNamedAction.b("", 1);
			case 2:
				return LanvoDex.Actions.PdfNamedAction.b("", 1);
			case 3:
				return LanvoDex.Actions.PdfNamedAction.b("", 1);
			case 4:
				return LanvoDex.Actions.PdfNamedAction.b("", 1);
			case 5:
				return LanvoDex.Actions.PdfNamedAction.b("", 1);
			case 6:
				return LanvoDex.Actions.PdfNamedAction.b("", 1);
			case 7:
				return LanvoDex.Actions.PdfNamedAction.b("", 1);
			}
			if (A_0 >= 1) {
				return LanvoDex.Actions.PdfNamedAction.b("", 1);
			}
			return LanvoDex.Actions.PdfNamedAction.b("", 1);
		}
	}

	/// <summary>
	/// Reads five attributes and appends a formatted piece for each non-empty one.
	/// </summary>
	private class AlphaLabel : PageLabelBase {
		internal AlphaLabel(DomNode2 A_0) : base(A_0) {
		}

		protected override string BuildStyle() {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			string value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 10));
			if (!string.IsNullOrEmpty(value)) {
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 10), (object)value);
			}
			value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 10));
			if (!string.IsNullOrEmpty(value)) {
				int number;
				// Non-numeric text falls back to 1, so "abc" gives 1 while "4" gives 4.
				if (!int.TryParse(value, out number)) {
					number = 1;
				}
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 10), (object)number);
			}
			value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 10));
			if (!string.IsNullOrEmpty(value)) {
				// A three- or six-character all-hex value gets a fixed prefix prepended: "ff0000"
				// and "abc" qualify, while "red" does not, because 'r' is not a hex digit.
				if ((value.Length == 3 || value.Length == 6) && IsHexValue(value)) {
					value = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 10), value);
				}
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 10), (object)value);
			}
			value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 10));
			// This one attribute adds two pieces, the value and then a fixed second piece.
			if (!string.IsNullOrEmpty(value)) {
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 10), (object)value);
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 10), (object)LanvoDex.Actions.PdfNamedAction.b("", 10));
			}
			value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 10));
			if (!string.IsNullOrEmpty(value)) {
				// The value is lower-cased before comparison, so the keyword matches in any case.
				// Only an exact match adds the fixed, argument-free piece.
				value = value.ToLower();
				if (value == LanvoDex.Actions.PdfNamedAction.b("", 10)) {
					builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 10), new object[0]);
				}
			}
			return builder.ToString();
		}
	}

	/// <summary>
	/// Combines table-level attributes from a nearby ancestor with the element's own attributes.
	/// </summary>
	private class RomanLabel : PageLabelBase {
		internal RomanLabel(DomNode2 A_0) : base(A_0) {
		}

		protected override string BuildStyle() {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			string value;
			DomNode node = element;
			// Walks up at most three parents, stopping at the root or at a non-element parent. The
			// first ancestor whose prefix matches, ignoring case, supplies its attributes, and the
			// walk ends there.
			for (int depth = 3; depth > 0; depth--) {
				if (node.GetParentNode() == null || node.GetParentNode().__nb1556dea32e9d0cdbfed038f() != LanvoDex.General.Paper.Dom.NodeType.Element) {
					break;
				}
				node = node.GetParentNode();
				if (string.Equals(node.GetPrefix(), LanvoDex.Actions.PdfNamedAction.b("", 16), System.StringComparison.OrdinalIgnoreCase)) {
					DomNode2 table = (DomNode2)node;
					value = table.szm(LanvoDex.Actions.PdfNamedAction.b("", 16));
					if (!string.IsNullOrEmpty(value)) {
						int border;
						// Unparsable text counts as 1. Zero selects a separate format with no
						// argument, so "0" and "2" produce different pieces.
						if (!int.TryParse(value, out border)) {
							border = 1;
						}
						if (border != 0) {
							builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 16), (object)border);
						} else {
							builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 16), new object[0]);
						}
					}
					value = table.szm(LanvoDex.Actions.PdfNamedAction.b("", 16));
					if (!string.IsNullOrEmpty(value)) {
						builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 16), (object)value);
						builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 16), (object)LanvoDex.Actions.PdfNamedAction.b("", 16));
					}
					break;
				}
			}
			// The element's own attributes are appended after any ancestor pieces, so the ancestor
			// styling always comes first in the result.
			value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 16));
			if (!string.IsNullOrEmpty(value)) {
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 16), (object)value);
			}
			value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 16));
			if (!string.IsNullOrEmpty(value)) {
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 16), (object)value);
			}
			value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 16));
			if (!string.IsNullOrEmpty(value)) {
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 16), (object)value);
			}
			value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 16));
			if (!string.IsNullOrEmpty(value)) {
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 16), (object)value);
			}
			value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 16));
			if (!string.IsNullOrEmpty(value)) {
				// Same hex rule as AlphaLabel: a three- or six-digit hex value gets a prefix
				// prepended before formatting.
				if ((value.Length == 3 || value.Length == 6) && IsHexValue(value)) {
					value = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 16), value);
				}
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 16), (object)value);
			}
			return builder.ToString();
		}
	}

	/// <summary>
	/// Uses a single attribute and applies the same hex-prefix rule before formatting it.
	/// </summary>
	private class SimpleLabel : PageLabelBase {
		internal SimpleLabel(DomNode2 A_0) : base(A_0) {
		}

		protected override string BuildStyle() {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			string value = element.szm(LanvoDex.Actions.PdfNamedAction.b("", 2));
			if (!string.IsNullOrEmpty(value)) {
				if ((value.Length == 3 || value.Length == 6) && IsHexValue(value)) {
					value = string.Concat(LanvoDex.Actions.PdfNamedAction.b("", 2), value);
				}
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 2), (object)value);
			}
			return builder.ToString();
		}
	}
}
