/*
 * Parses culture-formatted numeric text into a double and, alongside it, builds a number-format
 * pattern that shows how the text was written. ParseNumber first strips leading spaces, a minus or
 * opening parenthesis and a currency symbol. It then strips trailing spaces, a closing parenthesis
 * and a currency or percent symbol, reads integer digits with group separators, then a fraction
 * and an optional exponent through ApplyExponent. Currency, suffix, format and value go into the
 * shared CellSpan. The StringBuilder and CellSpan are reset at the start of each call, so GetSink
 * and GetFormat report only the most recent parse.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class NumberParser : NumberReaderBase
	{
		private CultureInfo culture;

		private CultureFormatParser formatParser;

		private FormatOptions options;

		private DigitHelper digitHelper;

		private StringBuilder formatBuilder = new StringBuilder(50);

		private CellSpan sink = new CellSpan();

		internal NumberParser(CultureInfo culture, CultureFormatParser formatParser, FormatOptions options)
		{
			this.culture = culture;
			this.formatParser = formatParser;
			this.options = options;
			// The resolver supplied by the options takes precedence, and a CultureTokenMatcher
			// over the same culture is used only when it returns null.
			this.digitHelper = options.Resolver();
			if (this.digitHelper == null)
			{
				this.digitHelper = new CultureTokenMatcher(culture, formatParser);
			}
		}

		internal CultureInfo GetCulture()
		{
			return this.culture;
		}

		public object ParseNumber(string text)
		{
			// Every call starts from a cleared builder and sink; a null return after this point
			// can still leave a currency or suffix set on the sink.
			formatBuilder.Length = 0;
			sink.Reset();
			if (text == null || text == "")
			{
				return null;
			}
			char[] chars = text.ToCharArray();
			int start = 0;
			int end = chars.Length;
			bool negative = false;
			bool parenthesized = false;
			int length;

			// Leading spaces, sign, opening parenthesis and currency symbol.
			while (start < end)
			{
				char ch = chars[start];
				if (ch == ' ')
				{
					formatBuilder.Append(' ');
					start++;
				}
				else if (ch == '(')
				{
					// A second parenthesis, a parenthesis after a minus, or UseCache() returning
					// false rejects the text; the minus itself is never written into the format.
					if (parenthesized || negative || !options.UseCache())
					{
						return null;
					}
					parenthesized = true;
					formatBuilder.Append('(');
					start++;
				}
				else if (ch == '-')
				{
					if (parenthesized || negative)
					{
						return null;
					}
					negative = true;
					start++;
				}
				else
				{
					// Only one leading currency symbol is accepted, so once one is set the loop
					// stops at the next non-space, non-sign character.
					if (sink.GetCurrency() != null)
					{
						break;
					}
					length = digitHelper.MatchCurrencySymbol(chars, start, false);
					if (length <= 0)
					{
						break;
					}
					// A currency symbol that reaches the end of the text rejects it, e.g. "$"
					// gives 0 + 1 >= 1.
					if (start + length >= chars.Length)
					{
						return null;
					}
					sink.SetCurrency(new string(chars, start, length));
					formatBuilder.Append(chars, start, length);
					start += length;
				}
			}

			// Trailing spaces, closing parenthesis, currency and percent symbols.
			int percentEnd = -1;
			// Trailing spaces are trimmed here without being added to the format; they are copied
			// in later because end stays below chars.Length.
			while (end > start)
			{
				char last = chars[end - 1];
				if (last == ' ')
				{
					end--;
				}
				else if (last == ')')
				{
					if (!parenthesized)
					{
						return null;
					}
					end--;
				}
				else
				{
					// At most one trailing currency or percent symbol is taken, and none if a
					// currency was already found at the front.
					if (percentEnd > -1 || sink.GetCurrency() != null)
					{
						break;
					}
					length = digitHelper.MatchCurrencySymbol(chars, end - 1, true);
					if (length > 0)
					{
						end -= length;
						if (end <= start)
						{
							return null;
						}
						sink.SetCurrency(new string(chars, end, length));
					}
					else
					{
						length = digitHelper.MatchPercentSymbol(chars, end - 1, true);
						if (length <= 0)
						{
							break;
						}
						// percentEnd is the index just past the percent symbol, used later to
						// divide by 100 and to copy what follows it.
						percentEnd = end;
						end -= length;
						if (end <= start)
						{
							return null;
						}
						sink.SetSuffix(new string(chars, end, length));
					}
				}
			}

			if (start >= end)
			{
				return null;
			}
			int prefixLength = formatBuilder.Length;
			// One '0' placeholder per leading zero: "007" appends "00" here, and the 7 appends a
			// third, giving "000". A lone "0" adds nothing.
			bool leadingZero = chars[start] == '0';
			if (leadingZero)
			{
				start++;
				if (start < end)
				{
					formatBuilder.Append('0');
					while (chars[start] == '0')
					{
						formatBuilder.Append('0');
						start++;
						if (start == end)
						{
							break;
						}
					}
				}
			}

			double value = 0.0;
			bool exponentRead = false;
			if (start < end)
			{
				// Integer part with optional group separators.
				int groupStart = -1;
				while (true)
				{
					char ch = chars[start];
					if (ch >= '0' && ch <= '9')
					{
						// Subtracting 48 turns an ASCII digit into its numeric value.
						value = value * 10.0 + (ch - 48);
						if (leadingZero && groupStart < 0)
						{
							formatBuilder.Append('0');
						}
						start++;
						if (start >= end)
						{
							break;
						}
						continue;
					}
					length = digitHelper.MatchDecimalSeparator(chars, start);
					if (length > 0)
					{
						// A pending group must end four positions after its separator, i.e. three
						// digits after a one-character separator: in "1,234.5" the separator is at
						// 1 and the decimal at 5.
						if (groupStart > -1)
						{
							if (start - groupStart != 4)
							{
								return null;
							}
							groupStart = -1;
						}
						start += length;
						if (formatBuilder.Length > prefixLength)
						{
							formatBuilder.Append('.');
						}
						else if (prefixLength > 0 || end < chars.Length || start == end || (!leadingZero && value < 0.1))
						{
							formatBuilder.Append(RecordTableEnumerator.DecodeText("", 2));
						}
						break;
					}
					// With no leading zero and no nonzero digit read yet, any other character
					// rejects the text, e.g. text starting with a group separator.
					if (!leadingZero && value < 0.1)
					{
						return null;
					}
					length = digitHelper.MatchSecondMarkerChar(chars, start);
					if (length <= 0)
					{
						if (groupStart > -1)
						{
							if (start - groupStart != 4)
							{
								return null;
							}
							groupStart = -1;
						}
						// When no group separator matches, the only character still accepted is E
						// or e starting an exponent.
						if (chars[start] != 'E' && chars[start] != 'e')
						{
							return null;
						}
						if (formatBuilder.Length == prefixLength)
						{
							formatBuilder.Append(RecordTableEnumerator.DecodeText("", 2));
						}
						value = ApplyExponent(chars, start, end, value);
						// ApplyExponent clears the builder on a malformed or out-of-range
						// exponent, so an empty builder signals rejection.
						if (formatBuilder.Length == 0)
						{
							return null;
						}
						exponentRead = true;
						start = end;
						break;
					}
					if (groupStart >= 0)
					{
						if (start - groupStart != 4)
						{
							return null;
						}
						if (leadingZero)
						{
							formatBuilder.Append(RecordTableEnumerator.DecodeText("", 2));
						}
					}
					else
					{
						// The first group separator writes "#," once; the check avoids doubling an
						// existing '#'.
						if (!leadingZero && (formatBuilder.Length < 1 || formatBuilder[formatBuilder.Length - 1] != '#'))
						{
							formatBuilder.Append('#');
						}
						formatBuilder.Append(',');
						formatBuilder.Append(RecordTableEnumerator.DecodeText("", 2));
					}
					groupStart = start;
					start += length;
					if (start >= end)
					{
						break;
					}
				}

				// The final group also needs three digits: "1,23" ends with start 4 and separator
				// at 1, so it is rejected.
				if (groupStart > -1 && start - groupStart != 4)
				{
					return null;
				}

				// Fraction part with optional exponent.
				if (start < end)
				{
					// Fraction digits are read as an integer, then scaled: "0.25" gives fraction
					// 25 divided by 10^2, and the format becomes "0.##".
					int fractionStart = start;
					double fraction = 0.0;
					while (start < end && chars[start] >= '0' && chars[start] <= '9')
					{
						fraction = fraction * 10.0 + (chars[start] - 48);
						start++;
					}
					if (start < end)
					{
						// An exponent with neither integer nor fraction digits before it is
						// rejected.
						if (!leadingZero && value < 0.1 && fractionStart == start)
						{
							return null;
						}
						if (chars[start] != 'E' && chars[start] != 'e')
						{
							return null;
						}
						if (formatBuilder.Length == prefixLength)
						{
							formatBuilder.Append(RecordTableEnumerator.DecodeText("", 2));
						}
						// All fraction positions get the same placeholder, '0' only when the last
						// fraction digit is zero.
						char placeholder = chars[start - 1] == '0' ? '0' : '#';
						for (int count = start - fractionStart; count > 0; count--)
						{
							formatBuilder.Append(placeholder);
						}
						// The fraction is added before the exponent because ApplyExponent derives
						// its limits from the magnitude of the full value.
						value += fraction / Math.Pow(10.0, (double)(start - fractionStart));
						value = ApplyExponent(chars, start, end, value);
						if (formatBuilder.Length == 0)
						{
							return null;
						}
						exponentRead = true;
						start = end;
					}
					else
					{
						value += fraction / Math.Pow(10.0, (double)(start - fractionStart));
						if (formatBuilder.Length > 0 || chars[start - 1] == '0')
						{
							if (formatBuilder.Length == prefixLength)
							{
								formatBuilder.Append(RecordTableEnumerator.DecodeText("", 2));
							}
							char placeholder = chars[start - 1] == '0' ? '0' : '#';
							for (int count = start - fractionStart; count > 0; count--)
							{
								formatBuilder.Append(placeholder);
							}
						}
					}
				}
				else if (!leadingZero && !exponentRead && value < 0.1)
				{
					return null;
				}
			}

			// Text after the number is copied into the format.
			if (end < chars.Length)
			{
				// Any text left after the number, such as trailing spaces or symbols, is copied
				// verbatim; an empty numeric part first gets a '0'.
				if (formatBuilder.Length == prefixLength)
				{
					formatBuilder.Append('0');
				}
				start = end;
				end = chars.Length;
				if (percentEnd > -1)
				{
					// "50%" yields 0.5; with an exponent, copying stops where the percent symbol
					// starts and only the text after it is appended below.
					value /= 100.0;
					if (exponentRead)
					{
						end = percentEnd - sink.GetSuffix().Length;
					}
				}
				while (start < end)
				{
					formatBuilder.Append(chars[start]);
					start++;
				}
				if (end < chars.Length && percentEnd < chars.Length)
				{
					for (start = percentEnd; start < chars.Length; start++)
					{
						formatBuilder.Append(chars[start]);
					}
				}
			}

			// Plain digits like "123" build no format, so the sink keeps its reset format.
			if (formatBuilder.Length > 0)
			{
				if (formatBuilder.Length == prefixLength)
				{
					formatBuilder.Append('0');
				}
				sink.SetFormat(formatBuilder.ToString());
				if (parenthesized)
				{
					// For parenthesized text the edited copy is followed by the stored format, and
					// the combination replaces the sink's format.
					formatBuilder.Replace(RecordTableEnumerator.DecodeText("", 2), "");
					formatBuilder.Replace(RecordTableEnumerator.DecodeText("", 2), "");
					formatBuilder.Append(RecordTableEnumerator.DecodeText("", 2));
					formatBuilder.Append(sink.GetFormat());
					sink.SetFormat(formatBuilder.ToString());
				}
			}
			if (negative || parenthesized)
			{
				// The sign is applied last so exponent handling always saw a non-negative value.
				value = -value;
			}
			sink.SetValue(CellType2.Number, value);
			return value;
		}

		internal CellSpan GetSink()
		{
			return this.sink;
		}

		/// <summary>
		/// Expects start at the E; on failure it clears the builder and returns the value unscaled,
		/// leaving the caller to detect the empty builder.
		/// </summary>
		private double ApplyExponent(char[] chars, int start, int end, double value)
		{
			formatBuilder.Append(RecordTableEnumerator.DecodeText("", 15));
			start++;
			if (start == end)
			{
				formatBuilder.Length = 0;
				return value;
			}
			bool isZero = value == 0.0;
			bool negative = false;
			char sign = chars[start];
			if (sign == '+' || sign == '-')
			{
				negative = sign == '-';
				start++;
				if (start == end)
				{
					formatBuilder.Length = 0;
					return value;
				}
			}
			// A leading zero in the exponent writes one '0' per exponent digit; otherwise a fixed
			// text is appended after the digits.
			bool leadingZero = chars[start] == '0';
			int exponent = 0;
			int limit = -1;
			int magnitude = 0;
			while (start < end)
			{
				char ch = chars[start];
				if (ch < '0' || ch > '9')
				{
					formatBuilder.Length = 0;
					return value;
				}
				if (leadingZero)
				{
					formatBuilder.Append('0');
				}
				exponent = exponent * 10 + (ch - 48);
				if (limit < 0)
				{
					if (!isZero)
					{
						magnitude = (int)Math.Floor(Math.Log10(value));
						// The limit is computed once, on the first digit, from the value's decimal
						// magnitude: for 12.5 (magnitude 1), positive exponents above 306 are
						// rejected.
						limit = negative ? 309 + magnitude : 307 - magnitude;
					}
					else
					{
						limit = negative ? 307 : 309;
					}
				}
				if (exponent > limit)
				{
					formatBuilder.Length = 0;
					return value;
				}
				start++;
			}
			if (!leadingZero)
			{
				formatBuilder.Append(RecordTableEnumerator.DecodeText("", 15));
			}
			if (isZero)
			{
				return value;
			}
			if (!negative)
			{
				// Large exponents are split into two powers of ten: 123 with "E-310" becomes 1.23
				// * 10^-308 rather than 123 * 10^-310.
				if (exponent > 307)
				{
					return value / Math.Pow(10.0, (double)magnitude) * Math.Pow(10.0, (double)(magnitude + exponent));
				}
			}
			else if (exponent > 309)
			{
				return value / Math.Pow(10.0, (double)magnitude) * Math.Pow(10.0, (double)(magnitude - exponent));
			}
			return value * Math.Pow(10.0, (double)(negative ? -exponent : exponent));
		}

		public string GetFormat()
		{
			// Returns the format recorded by the most recent ParseNumber call.
			return this.sink.GetFormat();
		}
	}
