/*
 * Turns cell values into display text by reading spreadsheet-style number format strings.
 * FormatValue picks a path by runtime type: strings pass through unchanged, DateTime values go
 * through FormatDateSections and FormatDate, and int or double values go through FormatNumber.
 * FormatNumber resolves the format, then FormatConditional picks one ';'-separated section and
 * FormatSection renders it. FormatSection rewrites that section into .NET custom format syntax
 * with ConvertFormat, then handles bracketed tags, quoted literals, thousands scaling, fractions
 * and date serials using the helpers below. Most literal strings and the DatePattern regex come
 * from RecordTableEnumerator.b, and the static constructor sets DatePattern once.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds no instance state: every member is static, so the struct serves only as a container for
/// the formatting routines.
/// </summary>
internal struct NumberFormatter {
	/// <summary>
	/// Regex that FormatSection runs on a section with its quoted text removed; a match makes the
	/// number be read as a date serial. It is assigned in the static constructor.
	/// </summary>
	private static readonly string DatePattern;

	internal static string FormatWithContext(FormatContext context, object value, string format) {
		// An empty format is turned into null before it reaches the context, so "" and null
		// resolve the same way.
		if (format == "") {
			format = null;
		}
		StyledText text = context.ResolveByName(format, value, false);
		// The resolved styled text is flattened to a plain string with a width argument of 0.
		return text.PadToWidth(0, true);
	}

	/// <summary>
	/// Null yields null rather than an empty string, so callers can tell a missing value from an
	/// empty one.
	/// </summary>
	private static string FormatValue(object value, string format, bool invariant) {
		if (value == null) {
			return null;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean) {
			if ((bool)value) {
				// Both boolean results are strings produced by RecordTableEnumerator.b, not
				// value.ToString().
				return RecordTableEnumerator.b("", 5);
			}
			return RecordTableEnumerator.b("", 5);
		}
		if (typeCode == TypeCode.String) {
			return (string)value;
		}
		string result;
		try {
			switch (typeCode) {
			case TypeCode.Int32:
				// The int is widened to double by the call, so integers share the double
				// formatting path.
				result = FormatNumber(format, (int)value);
				break;
			case TypeCode.Double:
				result = FormatNumber(format, (double)value);
				break;
			case TypeCode.DateTime:
				// A token is stripped from the format before the date sections are split, so it
				// never reaches DateTime.ToString.
				format = format.Replace(RecordTableEnumerator.b("", 5), null);
				result = FormatDateSections(format, (DateTime)value, invariant);
				break;
			default:
				result = value.ToString();
				break;
			}
		}
		catch (Exception) {
			result = value.ToString();
		}
		return result;
	}

	/// <summary>
	/// Rewrites a date format: a run of 'm' becomes minutes ('m') when the character before or
	/// after the run is a time character, and months ('M') otherwise. For example "hh:mm" keeps
	/// "mm" because ':' comes before it, while "mm/dd" becomes "MM/dd". Only a lone 'h' directly
	/// followed by ':' or '.' survives, and it becomes 'H'. Any other 'h' is dropped. '_' is
	/// removed together with the character after it, and '*' is removed.
	/// </summary>
	private static string NormalizeDateFormat(string format) {
		int length = format.Length;
		StringBuilder builder = new StringBuilder(length);
		int index = 0;
		while (index < length) {
			char current = format[index];
			if (current == 'm') {
				int end = index + 1;
				while (end < length && format[end] == 'm') {
					end++;
				}
				bool isMinute = (index > 0 && IsTimeChar(format[index - 1])) || (end < length && IsTimeChar(format[end]));
				builder.Append(isMinute ? 'm' : 'M', end - index);
				index = end;
				continue;
			}
			if (current == '_') {
				// The character after '_' is skipped as well, unless '_' is the last character.
				if (index != length - 1) {
					index++;
				}
				index++;
				continue;
			}
			if (current == '*') {
				index++;
				continue;
			}
			if (current == 'h') {
				if ((index == 0 || format[index - 1] != 'h') && index < format.Length - 1 && (format[index + 1] == ':' || format[index + 1] == '.')) {
					builder.Append('H');
				}
				index++;
				continue;
			}
			builder.Append(format[index]);
			index++;
		}
		string result = builder.ToString();
		// If the normalized result equals one particular string from RecordTableEnumerator.b, an
		// empty format is returned instead, which sends FormatDate's later ToString calls to the
		// default pattern.
		if (result.Equals(RecordTableEnumerator.b("", 15))) {
			return "";
		}
		return result;
	}

	/// <summary>
	/// Counts 'h', 's', ':' and '.' as time context when deciding whether 'm' means minutes.
	/// </summary>
	private static bool IsTimeChar(char c) {
		return c == 'h' || c == 's' || c == ':' || c == '.';
	}

	private static string FormatDateSections(string format, DateTime value, bool invariant) {
		// Only the first ';' section is ever used for dates. For example "yyyy;x" formats with
		// "yyyy".
		string[] sections = format.Split(';');
		if (sections.Length == 1) {
			return FormatDate(format, value, invariant);
		}
		return FormatDate(sections[0], value, invariant);
	}

	private static string FormatDate(string format, DateTime value, bool invariant) {
		// With no format, the date uses the default ToString: invariant culture when invariant is
		// set, current culture otherwise.
		if (format == null || format == "") {
			if (invariant) {
				return value.ToString(DateTimeFormatInfo.InvariantInfo);
			}
			return value.ToString();
		}
		format = NormalizeDateFormat(format);
		int open = format.IndexOf(RecordTableEnumerator.b("", 13));
		if (open == -1) {
			if (!invariant) {
				return value.ToString(format);
			}
			return value.ToString(format, DateTimeFormatInfo.InvariantInfo);
		}
		int close = format.IndexOf(RecordTableEnumerator.b("", 13));
		if (close == -1) {
			return value.ToString();
		}
		// Drops the characters from open through close inclusive before formatting.
		format = format.Remove(open, close - open + 1);
		if (invariant) {
			return value.ToString(format, DateTimeFormatInfo.InvariantInfo);
		}
		string text = value.ToString(format);
		// When the remaining format equals a particular string, only the first character of the
		// output is kept.
		if (format == RecordTableEnumerator.b("", 13)) {
			text = text.Substring(0, 1);
		}
		return text;
	}

	private static string FormatNumber(string format, double value) {
		// ResolveArgument receives value by ref, so it may change the number as well as return the
		// effective format string.
		string resolved = ArgumentResolver.ResolveArgument(ref value, format);
		if (resolved == null || resolved == "") {
			return value.ToString();
		}
		if (resolved == RecordTableEnumerator.b("", 16)) {
			return RenderHelpers.FormatDecimalText(value);
		}
		if (resolved.StartsWith(RecordTableEnumerator.b("", 16))) {
			resolved = resolved.Replace(RecordTableEnumerator.b("", 16), null);
			// After the marker is removed, the first seven characters of the remainder are skipped
			// and the rest is appended to the default number text.
			return value.ToString() + resolved.Substring(7);
		}
		// The last argument passes use1904 as false, so date serials on this path always use the
		// base day offset.
		return FormatConditional(resolved, value, false);
	}

	/// <summary>
	/// Works like the bracket handling in FormatSection but with its own marker strings: a '$'
	/// right after the opening marker makes the text between it and the close a prefix, cut at a
	/// dash marker. Otherwise the bracketed span is removed before formatting.
	/// </summary>
	private static string FormatLocaleSection(string format, double value) {
		if (format == null || format == "") {
			return value.ToString();
		}
		if (format == RecordTableEnumerator.b("", 4)) {
			return value.ToString();
		}
		int open = format.IndexOf(RecordTableEnumerator.b("", 4));
		if (open == -1) {
			format = NormalizeDateFormat(format);
			// For a zero value a token is stripped from the format before ToString.
			if (value == 0d) {
				format = format.Replace(RecordTableEnumerator.b("", 4), null);
			}
			return value.ToString(format);
		}
		int close = format.IndexOf(RecordTableEnumerator.b("", 4));
		if (close == -1) {
			return value.ToString();
		}
		if (format[open + 1] != '$') {
			format = format.Remove(open, close - open + 1);
			return value.ToString(format);
		}
		if (open == 0) {
			string prefix = format.Substring(2, close - 2);
			int dash = prefix.IndexOf(RecordTableEnumerator.b("", 4));
			if (dash != -1) {
				prefix = prefix.Substring(0, dash);
			}
			string text = value.ToString(format.Substring(close + 1));
			return prefix + text;
		}
		if (format[0] != '(' || format[format.Length - 1] != ')') {
			return value.ToString(format.Substring(0, open)) + format.Substring(open + 2, close - open - 2);
		}
		Regex regex = new Regex(RecordTableEnumerator.b("", 4), RegexOptions.IgnoreCase);
		Match match = regex.Match(format);
		GroupCollection groups = match.Groups;
		// A regex match with no capture groups formats the inside of the parentheses and wraps the
		// result in fixed strings.
		if (groups.Count == 1) {
			return RecordTableEnumerator.b("", 4) + value.ToString(format.Substring(1, format.Length - 2)) + RecordTableEnumerator.b("", 4);
		}
		string result = "";
		// Each captured group adds a literal character, a formatted number, or its own text
		// unchanged, depending on which markers it contains.
		for (int i = 1; i < groups.Count; i++) {
			string part = groups[i].Value;
			if (part.IndexOf(RecordTableEnumerator.b("", 4)) != -1) {
				if (part.Length == 3 || part[2] == '-') {
					result += RecordTableEnumerator.b("", 4);
				}
				else {
					result += part[2];
				}
			}
			else if (part.Replace(RecordTableEnumerator.b("", 4), null) != "") {
				result += value.ToString(part);
			}
			else {
				result += part;
			}
		}
		return result;
	}

	/// <summary>
	/// Picks the section to use for value. A leading '[' with an operator and a numeric limit
	/// chooses section 0 when the condition holds and section 1 otherwise. Without a usable
	/// condition the sign decides: positive uses section 0, negative uses section 1 with the
	/// absolute value, and zero uses section 2 if it exists, else section 0. For example -5 with
	/// "0;(0)" formats 5 with "(0)".
	/// </summary>
	private static string FormatConditional(string format, double value, bool use1904) {
		string[] sections = format.Split(';');
		if (sections.Length == 1) {
			return FormatSection(format, value, use1904);
		}
		// The length check guarantees that format[1] and format[2] exist for the operator switch.
		if (format.Length > 2 && format[0] == '[') {
			string op = null;
			switch (format[1]) {
			case '<':
				switch (format[2]) {
				case '=':
					op = RecordTableEnumerator.b("", 4);
					break;
				case '>':
					op = RecordTableEnumerator.b("", 4);
					break;
				default:
					op = RecordTableEnumerator.b("", 4);
					break;
				}
				break;
			case '=':
				op = RecordTableEnumerator.b("", 4);
				break;
			case '>':
				if (format[2] != '=') {
					op = RecordTableEnumerator.b("", 4);
				}
				else {
					op = RecordTableEnumerator.b("", 4);
				}
				break;
			}
			if (op != null) {
				int close = format.IndexOf(']');
				// The limit text lies between the operator, which starts after '[', and the first
				// ']'.
				string limitText = format.Substring(op.Length + 1, close - (op.Length + 1));
				if (IsNumber(limitText)) {
					try {
						double limit = double.Parse(limitText);
						if (MatchesCondition(value, limit, op)) {
							return FormatSection(sections[0], value, use1904);
						}
						return FormatSection(sections[1], value, use1904);
					}
					catch {
					}
				}
			}
		}
		if (value > 0d) {
			return FormatSection(sections[0], value, use1904);
		}
		if (value < 0d) {
			return FormatSection(sections[1], Math.Abs(value), use1904);
		}
		if (sections.Length >= 3) {
			return FormatSection(sections[2], value, use1904);
		}
		return FormatSection(sections[0], value, use1904);
	}

	/// <summary>
	/// Renders one section. An empty section gives "". Otherwise the section is converted to .NET
	/// syntax, and then either a bracketed tag is handled, or the value is treated as a date, a
	/// quoted-literal mix, or a plain number pattern.
	/// </summary>
	private static string FormatSection(string format, double value, bool use1904) {
		if (format == null || format == "") {
			return "";
		}
		Match generalMatch = Regex.Match(format, RecordTableEnumerator.b("", 3));
		if (generalMatch.Success) {
			// A match whose named group did not succeed formats with the section as written, while
			// a successful group uses a fixed pattern.
			if (!generalMatch.Groups[RecordTableEnumerator.b("", 3)].Success) {
				return value.ToString(format);
			}
			return value.ToString(RecordTableEnumerator.b("", 3));
		}
		// The untouched section is kept because the month branch later checks how the original
		// text started.
		string original = format;
		format = format.Replace(RecordTableEnumerator.b("", 3), null);
		format = ConvertFormat(format, FormatMode.Default);
		int open = format.IndexOf(RecordTableEnumerator.b("", 3));
		if (open == -1) {
			if (value == 0d) {
				format = format.Replace(RecordTableEnumerator.b("", 3), null);
			}
			// Quoted literals are removed before the date test, so letters inside quotes cannot
			// make a number look like a date.
			string unquoted = RemoveQuotedText(format);
			if (Regex.IsMatch(unquoted, DatePattern, RegexOptions.IgnoreCase)) {
				// A date-looking section makes the number be read as a date serial through
				// ToDateTime.
				DateTime date = ToDateTime(value, use1904);
				return date.ToString(format);
			}
			if (format.ToUpper() == RecordTableEnumerator.b("", 3)) {
				return value.ToString();
			}
			if (format == RecordTableEnumerator.b("", 3)) {
				return value.ToString();
			}
			if (format.IndexOf(RecordTableEnumerator.b("", 3)) != -1) {
				return value.ToString(format);
			}
			if (format.IndexOf(RecordTableEnumerator.b("", 3)) == -1) {
				return FormatNumberPart(format, value);
			}
			// Walks the format so that text inside double quotes is copied literally, and each
			// unquoted run before a quote is formatted as a number. start marks the first
			// character after the last closing quote.
			StringBuilder builder = new StringBuilder();
			int start = 0;
			int position = 0;
			while (position < format.Length) {
				if (format[position] == '"') {
					if (start < position) {
						builder.Append(FormatNumberPart(format.Substring(start, position - start), value));
					}
					position++;
					while (position < format.Length) {
						if (format[position] == '"') {
							start = position + 1;
							break;
						}
						builder.Append(format[position]);
						position++;
					}
				}
				position++;
			}
			// If the format ended with a literal, the builder already holds everything.
			if (start >= format.Length) {
				return builder.ToString();
			}
			if (value < 0d) {
				// For a negative value the sign is placed at the very front, before any literal
				// prefix, and the trailing number part is formatted with the positive value.
				builder.Insert(0, '-');
				builder.Append(FormatNumberPart(format.Substring(start), -value));
			}
			else {
				builder.Append(FormatNumberPart(format.Substring(start), value));
			}
			return builder.ToString();
		}
		int close = format.IndexOf(RecordTableEnumerator.b("", 3));
		if (close == -1) {
			return value.ToString();
		}
		if (format[open + 1] == '$') {
			if (open == 0) {
				// Text after the two opening characters up to close becomes the currency prefix,
				// cut at a dash marker if one is present.
				string currency = format.Substring(2, close - 2);
				int dash = currency.IndexOf(RecordTableEnumerator.b("", 3));
				if (dash != -1) {
					currency = currency.Substring(0, dash);
				}
				format = format.Substring(close + 1);
				if (format.ToLower() == RecordTableEnumerator.b("", 3)) {
					return value.ToString();
				}
				format = ConvertFormat(format, FormatMode.None);
				format = format.Replace(RecordTableEnumerator.b("", 3), "");
				// Trailing separators after the last digit placeholder scale the value down. For
				// example "#,##0," divides 1234567 by 1000.
				int divisor = GetScaleDivisor(format, ',');
				if (divisor > 1) {
					value /= divisor;
				}
				string text = value.ToString(format);
				return currency + text;
			}
			if (format[0] == '(' && format[format.Length - 1] == ')') {
				Regex regex = new Regex(RecordTableEnumerator.b("", 3), RegexOptions.IgnoreCase);
				Match match = regex.Match(format);
				GroupCollection groups = match.Groups;
				if (groups.Count == 1) {
					return RecordTableEnumerator.b("", 3) + value.ToString(format.Substring(1, format.Length - 2)) + RecordTableEnumerator.b("", 3);
				}
				string result = "";
				for (int i = 1; i < groups.Count; i++) {
					string part = groups[i].Value;
					// In the first group a '$' tag contributes only its third character, and only
					// when a '-' follows it.
					if (i == 1 && part[1] == '$') {
						if (part.Length > 3 && part[3] == '-') {
							result += part[2];
						}
						continue;
					}
					if (part.Replace(RecordTableEnumerator.b("", 3), null) != "") {
						result += value.ToString(part);
					}
					else {
						result += part;
					}
				}
				return RecordTableEnumerator.b("", 3) + result + RecordTableEnumerator.b("", 3);
			}
			// Rebuilds a pattern from the text between tags plus each tag's characters after its
			// first two, stopping at '-'. A '*' after the last tag is skipped, and a trailing
			// marker loses two characters.
			StringBuilder pattern = new StringBuilder();
			int consumed = 0;
			MatchCollection matches = Regex.Matches(format, RecordTableEnumerator.b("", 3), RegexOptions.IgnoreCase);
			foreach (Match tag in matches) {
				if (!tag.Success) {
					continue;
				}
				open = tag.Index;
				int tagEnd = tag.Length + open;
				pattern.Append(format.Substring(consumed, open - consumed));
				for (int i = open + 2; i < tagEnd; i++) {
					if (format[i] == '-') {
						break;
					}
					pattern.Append(format[i]);
				}
				consumed = tagEnd;
			}
			if (consumed != 0) {
				if (consumed < format.Length - 1 && format[consumed] == '*') {
					consumed++;
				}
				int length = format.Length - consumed;
				if (format.EndsWith(RecordTableEnumerator.b("", 3))) {
					length -= 2;
				}
				pattern.Append(format.Substring(consumed, length));
			}
			if (pattern.Length == 0) {
				// If no tag was matched, the number is formatted with the text before the open
				// marker, and the tag's inner text is appended.
				return value.ToString(format.Substring(0, open)) + format.Substring(open + 2, close - open - 2);
			}
			return value.ToString(pattern.ToString());
		}
		// A bracket without '$' is removed and the rest trimmed, and then a second bracket is
		// looked for.
		format = format.Remove(open, close - open + 1).Trim();
		open = format.IndexOf(RecordTableEnumerator.b("", 3));
		close = format.IndexOf(RecordTableEnumerator.b("", 3));
		if (open != -1 && format[open + 1] == '$') {
			if (open == 0) {
				string prefix = format.Substring(2, close - 2);
				int dash = prefix.IndexOf(RecordTableEnumerator.b("", 3));
				if (dash != -1) {
					prefix = prefix.Substring(0, dash);
				}
				format = format.Substring(close + 1);
				if (format[0] == '*') {
					format = format.Substring(1).Trim();
				}
				if (format.EndsWith(RecordTableEnumerator.b("", 3))) {
					format = format.Substring(0, format.Length - 1);
				}
				// A case-insensitive comparison against one string selects either plain number
				// formatting with the prefix, or the month branch below.
				if (string.Compare(RecordTableEnumerator.b("", 3), format, true) != 0) {
					string text = value.ToString(format);
					if (text.EndsWith(RecordTableEnumerator.b("", 3))) {
						text = text.Substring(0, text.Length - 2);
					}
					return prefix + text;
				}
				DateTime date = ToDateTime(value, use1904);
				int month = date.Month;
				// The month number is returned as digits unless the original section starts with a
				// particular string. In that case each month 1 to 12 maps to its own string from
				// RecordTableEnumerator.b.
				if (!original.StartsWith(RecordTableEnumerator.b("", 3))) {
					return month.ToString();
				}
				switch (month) {
				case 1:
					return RecordTableEnumerator.b("", 3);
				case 2:
					return RecordTableEnumerator.b("", 3);
				case 3:
					return RecordTableEnumerator.b("", 3);
				case 4:
					return RecordTableEnumerator.b("", 3);
				case 5:
					return RecordTableEnumerator.b("", 3);
				case 6:
					return RecordTableEnumerator.b("", 3);
				case 7:
					return RecordTableEnumerator.b("", 3);
				case 8:
					return RecordTableEnumerator.b("", 3);
				case 9:
					return RecordTableEnumerator.b("", 3);
				case 10:
					return RecordTableEnumerator.b("", 3);
				case 11:
					return RecordTableEnumerator.b("", 3);
				case 12:
					return RecordTableEnumerator.b("", 3);
				}
				return month.ToString();
			}
			if (format[0] != '(' || format[format.Length - 1] != ')') {
				return value.ToString(format.Substring(0, open)) + format.Substring(open + 2, close - open - 2);
			}
			Regex regex = new Regex(RecordTableEnumerator.b("", 3), RegexOptions.IgnoreCase);
			Match match = regex.Match(format);
			GroupCollection groups = match.Groups;
			if (groups.Count == 1) {
				return RecordTableEnumerator.b("", 3) + value.ToString(format.Substring(1, format.Length - 2)) + RecordTableEnumerator.b("", 3);
			}
			string result = "";
			for (int i = 1; i < groups.Count; i++) {
				string part = groups[i].Value;
				if (part.IndexOf(RecordTableEnumerator.b("", 3)) != -1) {
					if (part.Length == 3 || part[2] == '-') {
						result += RecordTableEnumerator.b("", 3);
					}
					else {
						result += part[2];
					}
				}
				else if (part.Replace(RecordTableEnumerator.b("", 3), null) != "") {
					result += value.ToString(part);
				}
				else {
					result += part;
				}
			}
			return RecordTableEnumerator.b("", 3) + result + RecordTableEnumerator.b("", 3);
		}
		// Plain pattern: apply thousands scaling, then let .NET format the number.
		int scale = GetScaleDivisor(format, ',');
		if (scale > 1) {
			value /= scale;
		}
		return value.ToString(format);
	}

	/// <summary>
	/// Strips every double-quoted segment along with its quotes. For example `0 "kg"` becomes `0 `.
	/// An unterminated quote removes everything to the end.
	/// </summary>
	private static string RemoveQuotedText(string format) {
		int length = format.Length;
		StringBuilder builder = new StringBuilder(length);
		int index = 0;
		while (index < length) {
			char current = format[index];
			if (current != '"') {
				builder.Append(format[index]);
				index++;
				continue;
			}
			index++;
			while (index < length && format[index] != '"') {
				index++;
			}
			index++;
		}
		return builder.ToString();
	}

	/// <summary>
	/// Scans right to left, skipping quoted text. A '#' or '0' met first means no scaling, so the
	/// result is 1. A run of n separators whose left neighbour is '#' or '0', or which reaches the
	/// start, gives 1000^n. For example "#,##0,," gives 1,000,000, while "#,##0" gives 1 because
	/// the scan stops at the final '0'. A run with any other left neighbour resets to 1 and the
	/// scan continues.
	/// </summary>
	private static int GetScaleDivisor(string format, char separator) {
		int divisor = 1;
		int index = format.Length - 1;
		while (index >= 0) {
			char current = format[index];
			if (current == '"') {
				index--;
				while (index >= 0 && format[index] != '"') {
					index--;
				}
				index--;
				continue;
			}
			if (current == '#' || current == '0') {
				return 1;
			}
			if (current == separator) {
				divisor = 1000;
				index--;
				while (index >= 0 && format[index] == separator) {
					divisor *= 1000;
					index--;
				}
				if (index < 0) {
					return divisor;
				}
				if (format[index] == '#' || format[index] == '0') {
					return divisor;
				}
				divisor = 1;
				continue;
			}
			index--;
		}
		return divisor;
	}

	/// <summary>
	/// Translates spreadsheet format letters into .NET custom format syntax character by character,
	/// with mode-dependent letters for the Italian and German modes. Quoted text is copied
	/// untouched up to and including the closing quote.
	/// </summary>
	private static string ConvertFormat(string format, FormatMode mode) {
		int length = format.Length;
		StringBuilder builder = new StringBuilder(length);
		int index = 0;
		while (index < length) {
			char current = format[index];
			switch (current) {
			case '"':
				builder.Append(format[index]);
				index++;
				while (index < length) {
					builder.Append(format[index]);
					if (format[index] == '"') {
						break;
					}
					index++;
				}
				break;
			case '\'':
				// An apostrophe opens a literal. Following apostrophes are copied, a backslash
				// copies the next character, and any other character closes the literal with '"'.
				// index-- together with the loop's index++ makes that character be processed again
				// normally.
				builder.Append(RecordTableEnumerator.b("", 16));
				index++;
				while (true) {
					if (index >= length) {
						builder.Append('"');
						break;
					}
					if (format[index] == '\'') {
						builder.Append('\'');
						index++;
						continue;
					}
					if (format[index] == '\\') {
						builder.Append(format[index + 1]);
						index += 2;
						continue;
					}
					builder.Append('"');
					index--;
					break;
				}
				break;
			case '*':
				// '*' is dropped, but the character after it is kept because the loop goes on to
				// it.
				break;
			case 'M':
			case 'm': {
				int end = index + 1;
				// Only lowercase 'm' extends the run, so an uppercase 'M' starts a run of length
				// one.
				while (end < length && format[end] == 'm') {
					end++;
				}
				bool isMinute = (index > 0 && IsTimeChar(format[index - 1])) || (end < length && IsTimeChar(format[end]));
				builder.Append(isMinute ? 'm' : 'M', end - index);
				index = end;
				continue;
			}
			case 'Y':
			case 'y':
				builder.Append('y');
				break;
			case 'D':
			case 'd':
				builder.Append('d');
				break;
			case 'G':
			case 'g':
				if (mode != FormatMode.Italian) {
					builder.Append(format[index]);
				}
				else {
					builder.Append('d');
				}
				break;
			case 'H':
			case 'h':
				// Only the first 'h' of a run, or an 'h' directly before ':', becomes 'H'. For
				// example "hh:mm" becomes "HH:mm" and "hhh" becomes "H".
				if (index == 0 || format[index - 1] != 'h' || (index < format.Length - 1 && format[index + 1] == ':')) {
					builder.Append('H');
				}
				break;
			case 'J':
				if (mode != FormatMode.German) {
					builder.Append('J');
				}
				else {
					builder.Append('y');
				}
				break;
			case 'T':
				if (mode != FormatMode.German) {
					builder.Append('T');
				}
				else {
					builder.Append('d');
				}
				break;
			case '\\':
				if (index + 1 < length) {
					char next = format[index + 1];
					// A backslash is kept unless it escapes a space, an apostrophe, '-' or '/'. A
					// backslash at the very end is dropped. In every case the next character is
					// still copied on the following pass.
					if (next != ' ' && next != '\'' && next != '-' && next != '/') {
						builder.Append(format[index]);
					}
				}
				break;
			case '_':
				// '_' is removed together with the character after it.
				if (index != length - 1) {
					index++;
				}
				break;
			case 'A':
			case 'a': {
				if (format.Length - index >= 3) {
					int count = 1;
					// Counts the lowercase 'a' characters that follow, so three or more become a
					// single token whose string depends on whether the count is exactly 3.
					for (int next = index + 1; next < format.Length && format[next] == 'a'; next++) {
						count++;
					}
					if (count >= 3) {
						if (count != 3) {
							builder.Append(RecordTableEnumerator.b("", 16));
						}
						else {
							builder.Append(RecordTableEnumerator.b("", 16));
						}
						index += count - 1;
						break;
					}
				}
				// A five-character 'A'-'M'-'/'-'P'-'M' sequence is replaced by a token, and every
				// 'H' already written is lowered to 'h'. Any 'H' emitted later in the format is
				// not changed.
				if (format.Length > index + 4 && format[index + 1] == 'M' && format[index + 2] == '/' && format[index + 3] == 'P' && format[index + 4] == 'M') {
					if (mode != FormatMode.German) {
						builder.Append(RecordTableEnumerator.b("", 16));
						builder.Replace('H', 'h');
					}
					else if (!format.StartsWith(RecordTableEnumerator.b("", 16))) {
						builder.Append(RecordTableEnumerator.b("", 16));
						builder.Replace('H', 'h');
					}
					index += 4;
					break;
				}
				if (mode != FormatMode.Italian) {
					builder.Append(format[index]);
				}
				else {
					builder.Append('y');
				}
				break;
			}
			default:
				builder.Append(format[index]);
				break;
			}
			index++;
		}
		string result = builder.ToString();
		if (mode == FormatMode.German && result.StartsWith(RecordTableEnumerator.b("", 16))) {
			result = result.Replace(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
		}
		return result;
	}

	/// <summary>
	/// Checks that the text is a plain number in the current culture. It allows one decimal point
	/// (the culture separator or '.'), a sign only at the start, and 'E' followed by a sign and at
	/// least one more character. Group separators are allowed only before the decimal point, at
	/// least four positions apart, with three or more characters after each. For example "1,234"
	/// passes and "1,23" fails when ',' is the group separator.
	/// </summary>
	private static bool IsNumber(string text) {
		if (text == null || text == "") {
			return false;
		}
		text = text.Trim();
		if (text.Length == 0) {
			return false;
		}
		int decimalCount = 0;
		int exponentSignCount = 0;
		bool hasDigit = false;
		char decimalSeparator = CultureHelper.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
		int lastGroup = -1;
		for (int i = 0; i < text.Length; i++) {
			char current = text[i];
			if (current >= '0' && current <= '9') {
				hasDigit = true;
				continue;
			}
			if (current == decimalSeparator || current == '.') {
				decimalCount++;
				if (decimalCount > 1 || text.Length == 1) {
					return false;
				}
				continue;
			}
			if (current == '+' || current == '-') {
				if (i != 0 || text.Length == 1) {
					return false;
				}
				continue;
			}
			if (current == 'E') {
				if (text.Length == 1 || i == 0 || i > text.Length - 3) {
					return false;
				}
				if (text[i + 1] != '+' && text[i + 1] != '-') {
					return false;
				}
				exponentSignCount++;
				if (exponentSignCount > 1) {
					return false;
				}
				i++;
				continue;
			}
			if (decimalCount != 0) {
				return false;
			}
			if (current != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0]) {
				return false;
			}
			if (lastGroup != -1 && i - lastGroup <= 3) {
				return false;
			}
			lastGroup = i;
			if (i + 3 >= text.Length) {
				return false;
			}
		}
		return hasDigit;
	}

	/// <summary>
	/// op must equal one of the strings from RecordTableEnumerator.b, and any other op gives false.
	/// The equality test accepts NearlyEqual or a 1e-16 gap. The strict tests reject nearly-equal
	/// values, and the inclusive tests accept a 1e-16 gap. The last test is true unless the gap is
	/// within double.Epsilon.
	/// </summary>
	private static bool MatchesCondition(double value, double limit, string op) {
		if (op == null) {
			return false;
		}
		if (op == RecordTableEnumerator.b("", 0)) {
			return NearlyEqual(value, limit) || Math.Abs(value - limit) <= 1e-16;
		}
		if (op == RecordTableEnumerator.b("", 0)) {
			return !NearlyEqual(value, limit) && value < limit;
		}
		if (op == RecordTableEnumerator.b("", 0)) {
			return !NearlyEqual(value, limit) && value > limit;
		}
		if (op == RecordTableEnumerator.b("", 0)) {
			return value < limit || Math.Abs(value - limit) <= 1e-16;
		}
		if (op == RecordTableEnumerator.b("", 0)) {
			return value > limit || Math.Abs(value - limit) <= 1e-16;
		}
		if (op == RecordTableEnumerator.b("", 0)) {
			return !(Math.Abs(value - limit) <= double.Epsilon);
		}
		return false;
	}

	private static bool NearlyEqual(double left, double right) {
		double difference = Math.Abs(left - right);
		if (difference < double.Epsilon) {
			return true;
		}
		// Values whose difference is under 0.0001 and whose magnitude fits decimal's range are
		// compared after conversion to decimal, which rounds to 15 significant digits. So 0.1+0.2
		// and 0.3 compare equal. The range check keeps the cast from overflowing.
		if (difference < 0.0001 && Math.Abs(left) < 7.922816251426434e+28) {
			return (decimal)left == (decimal)right;
		}
		return left == right;
	}

	private static DateTime ToDateTime(double serial, bool use1904) {
		// Serials above this limit return DateTime.MaxValue instead of reaching FromOADate.
		if (serial > 2.95846599e+06) {
			return DateTime.MaxValue;
		}
		// The 1904 flag adds 1462 days, and serials below 60 are moved one day later before
		// conversion. For example a serial of 59 becomes 60.
		if (use1904) {
			serial += 1462d;
		}
		if (serial < 60d) {
			serial++;
		}
		return DateTime.FromOADate(serial);
	}

	private static string FormatNumberPart(string format, double value) {
		// When the format ends with one of two strings, trailing commas before an optional final
		// ')' each divide the value by 1000 and are removed.
		if (format.EndsWith(RecordTableEnumerator.b("", 7)) || format.EndsWith(RecordTableEnumerator.b("", 7))) {
			int count = 0;
			int end = format.Length - 1;
			if (format[end] == ')') {
				end--;
			}
			int index = end;
			while (index >= 0 && format[index] == ',') {
				count++;
				index--;
			}
			value /= Math.Pow(1000d, count);
			format = format.Remove(end - count + 1, count);
		}
		else {
			// Otherwise commas are counted from the end back to the last digit, '#' or '.'. For
			// example `0,"K"` divides 2500 by 1000 to get 2.5 and leaves `0"K"`. Without any
			// placeholder the first count characters are cut instead.
			int count = 0;
			int index = format.Length - 1;
			while (index >= 0) {
				char current = format[index];
				if (char.IsDigit(current) || current == '#' || current == '.') {
					break;
				}
				if (current == ',') {
					count++;
				}
				index--;
			}
			if (count > 0) {
				value /= Math.Pow(1000d, count);
				if (index >= 0) {
					format = format.Remove(index + 1, count);
				}
				else {
					format = format.Substring(count);
				}
			}
		}
		if (format.IndexOf(RecordTableEnumerator.b("", 7)) != -1 || format.IndexOf(RecordTableEnumerator.b("", 7)) != -1) {
			return FormatFraction(format, value);
		}
		if (format.IndexOf('"') != -1) {
			return value.ToString(format);
		}
		if (format.IndexOf('E') != -1 || format.IndexOf('e') != -1) {
			return value.ToString(format);
		}
		if (format.StartsWith(RecordTableEnumerator.b("", 7))) {
			format = format.Replace(RecordTableEnumerator.b("", 7), null);
		}
		// The regex splits the format into prefix, number pattern and suffix groups. Only the
		// middle group is passed to .NET formatting, and the other two are copied as text.
		Regex regex = new Regex(RecordTableEnumerator.b("", 7));
		Match match = regex.Match(format);
		if (!match.Success) {
			return value.ToString(format);
		}
		return match.Groups[1].Value + value.ToString(match.Groups[2].Value.Replace(RecordTableEnumerator.b("", 7), null)) + match.Groups[3].Value;
	}

	/// <summary>
	/// Splits at the first space into a whole-number format and a fraction format. A value with no
	/// fractional part uses only the whole format.
	/// </summary>
	private static string FormatFraction(string format, double value) {
		int space = format.IndexOf(' ');
		string wholeFormat = null;
		double whole = Math.Floor(value);
		double fraction = value - whole;
		if (space != -1) {
			wholeFormat = format.Substring(0, space);
			format = format.Substring(space + 1);
		}
		StringBuilder builder = new StringBuilder();
		if (whole == value) {
			if (wholeFormat == null) {
				return value.ToString(RecordTableEnumerator.b("", 11));
			}
			return value.ToString(wholeFormat);
		}
		if (wholeFormat != null) {
			builder.Append(whole.ToString(wholeFormat));
			builder.Append(' ');
			// With a whole part shown, only the fractional remainder goes into the fraction.
			// Without one, value keeps its whole part, so 1.75 with "?/?" becomes the improper
			// fraction 7 over 4.
			value -= whole;
		}
		string[] parts = format.Split('/');
		if (parts.Length == 1) {
			return builder.ToString();
		}
		int numerator;
		int denominator = 2;
		if (parts[1].IndexOf('?') != -1) {
			// '?' denominators try every candidate from 2 to 10^digits-1 and keep the first one
			// that puts fraction*candidate nearest a whole number. For example 0.75 settles on 4,
			// where the error is 0.
			int maxDenominator = (int)Math.Pow(10d, parts[1].Length);
			double bestError = 1d;
			for (int candidate = 2; candidate < maxDenominator; candidate++) {
				double error = fraction * candidate;
				error -= (int)error;
				if (!(error < 0.5)) {
					error = 1d - error;
				}
				if (error < bestError) {
					bestError = error;
					denominator = candidate;
				}
			}
			numerator = (int)(value * denominator + 0.5);
			if (numerator == 0) {
				return RecordTableEnumerator.b("", 11);
			}
			builder.Append(numerator);
			builder.Append(RecordTableEnumerator.b("", 11));
			builder.Append(denominator);
			return builder.ToString();
		}
		denominator = int.Parse(parts[1]);
		numerator = (int)(value * denominator + 0.5);
		// A fixed denominator that rounds up to a full unit is shown as the next whole number with
		// the whole format.
		if (numerator == denominator) {
			double next = whole + 1d;
			return next.ToString(wholeFormat);
		}
		if (numerator == 0) {
			return builder.ToString();
		}
		builder.Append(numerator);
		builder.Append(RecordTableEnumerator.b("", 11));
		builder.Append(parts[1]);
		return builder.ToString();
	}

	/// <summary>
	/// Sets DatePattern once, before any formatting method can use it.
	/// </summary>
	static NumberFormatter() {
		DatePattern = RecordTableEnumerator.b("", 8);
	}
}
