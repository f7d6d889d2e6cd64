/// <summary>
/// Renders a number in a width-limited general style: up to a target width, optionally wrapped in
/// prefix and suffix sub-formats, falling back to scientific notation or a single failure character
/// when the value cannot fit. Format hands Int32, Double and DateTime values to FormatNumber, which
/// formats the affixes on the absolute value and asks for a width. FormatDigits builds the digit
/// string by scaling, rounding to a long and trimming zeros. The decimal separator comes from the
/// format context at construction and is refreshed by Register. Column indexes from both affixes
/// are merged so the caller sees them as one list.
/// </summary>
internal class GeneralNumberFormat : ValueWriterBase
	{
		private static readonly double[] RoundingLimits;

		private ValueWriterBase prefixFormat;

		private ValueWriterBase suffixFormat;

		private char decimalSeparator;

		private int[] columnIndexes;

		private bool prefixHasElapsedTime;

		private bool suffixHasElapsedTime;

		private bool hasAffixes;

		internal GeneralNumberFormat(ColorTagParser parser, ValueWriterBase prefix, ValueWriterBase suffix)
			: base(parser, "")
		{
			// Reads the separator before anything else, since every decimal point and exponent
			// this instance writes uses it.
			ApplySymbols(context.Source);
			prefixFormat = prefix;
			suffixFormat = suffix;
			hasAffixes = false;
			prefixHasElapsedTime = false;
			suffixHasElapsedTime = false;
			if (prefix != null)
			{
				hasAffixes = true;
				// A negative value is later refused when either affix is a flagged elapsed-time
				// date format.
				if (prefix.Parser() == ProtectionLevel.Elapsed && ((DateTimeFormatter)(object)prefix).IsElapsedSpan)
				{
					prefixHasElapsedTime = true;
				}
				if (prefix.GetColumnIndexes() != null)
				{
					columnIndexes = prefix.GetColumnIndexes();
				}
			}
			if (suffix != null)
			{
				hasAffixes = true;
				if (suffix.Parser() == ProtectionLevel.Elapsed && ((DateTimeFormatter)(object)suffix).IsElapsedSpan)
				{
					suffixHasElapsedTime = true;
				}
				if (suffix.GetColumnIndexes() != null)
				{
					// Column indexes are kept in prefix-then-suffix order, so the suffix's entries
					// follow the prefix's in the combined array.
					if (columnIndexes != null)
					{
						int[] combined = new int[columnIndexes.Length + suffix.GetColumnIndexes().Length];
						global::System.Array.Copy(columnIndexes, combined, columnIndexes.Length);
						global::System.Array.Copy(suffix.GetColumnIndexes(), 0, combined, columnIndexes.Length, suffix.GetColumnIndexes().Length);
						columnIndexes = combined;
					}
					else
					{
						columnIndexes = new int[suffix.GetColumnIndexes().Length];
						global::System.Array.Copy(suffix.GetColumnIndexes(), columnIndexes, columnIndexes.Length);
					}
				}
			}
		}

		internal override int[] GetColumnIndexes()
		{
			return columnIndexes;
		}

		protected override void ParseFormat(char[] pattern, int start, int end)
		{
		}

		public override StyledText Format(ParseSettings settings, global::System.TypeCode typeCode, object value)
		{
			StyledText result = base.Format(settings, typeCode, value);
			// Any mode other than Pending means the base already produced the final text, so it is
			// returned untouched.
			if (result.Mode() != ProtectionLevel.Pending)
			{
				return result;
			}
			switch (typeCode)
			{
			case global::System.TypeCode.Int32:
			{
				int number = (int)value;
				FormatNumber(settings, number, result);
				return result;
			}
			case global::System.TypeCode.Double:
				FormatNumber(settings, (double)value, result);
				return result;
			// Dates become their serial number and are then formatted like any other double.
			case global::System.TypeCode.DateTime:
				FormatNumber(settings, ToSerialNumber((global::System.DateTime)value), result);
				return result;
			default:
				base.WriteValue(value, typeCode, result);
				return result;
			}
		}

		/// <summary>
		/// Works on the absolute value and prepends '-' itself, so the affixes and FormatDigits
		/// only ever see non-negative numbers.
		/// </summary>
		private void FormatNumber(ParseSettings settings, double value, StyledText result)
		{
			bool negative = false;
			if (value < 0.0)
			{
				negative = true;
				value = 0.0 - value;
			}
			StyledText prefixText = null;
			StyledText suffixText = null;
			if (hasAffixes)
			{
				if (negative && (prefixHasElapsedTime || suffixHasElapsedTime))
				{
					// Each failure path puts the settings' Separator character in place of the
					// whole result and stops.
					result.SetSingleChar(settings.Separator);
					return;
				}
				if (prefixFormat != null)
				{
					prefixText = prefixFormat.Format(settings, global::System.TypeCode.Double, value);
					if (prefixText.IsDirty())
					{
						result.SetSingleChar(settings.Separator);
						return;
					}
				}
				if (suffixFormat != null)
				{
					suffixText = suffixFormat.Format(settings, global::System.TypeCode.Double, value);
					if (suffixText.IsDirty())
					{
						result.SetSingleChar(settings.Separator);
						return;
					}
				}
			}
			int digits;
			// Without a parent the width comes from the context source's count; otherwise the
			// parent decides it from the affix text already produced and the sign.
			if (settings.Parent == null)
			{
				digits = context.Source.Count();
			}
			else
			{
				global::System.Text.StringBuilder stringBuilder = null;
				if (hasAffixes)
				{
					stringBuilder = new global::System.Text.StringBuilder();
					if (prefixText != null)
					{
						stringBuilder.Append(prefixText.PadToWidth(0, false));
					}
					if (suffixText != null)
					{
						stringBuilder.Append(suffixText.PadToWidth(0, false));
					}
				}
				digits = settings.Parent.GetCount((stringBuilder == null) ? null : stringBuilder.ToString(), negative);
			}
			// A width below one leaves no room for even one digit.
			if (digits < 1)
			{
				result.SetSingleChar(settings.Separator);
				return;
			}
			string text = null;
			if (value == 0.0)
			{
				text = global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
			}
			else
			{
				text = FormatDigits(settings, value, digits);
				if (text == null)
				{
					result.SetSingleChar(settings.Separator);
					return;
				}
			}
			char[] chars = text.ToCharArray();
			if (hasAffixes)
			{
				int signLength = negative ? 1 : 0;
				// The buffer is sized for sign, prefix, digits and suffix, which are copied in
				// that order below.
				char[] buffer = new char[signLength + ((prefixText == null || prefixText.Chars() == null) ? 0 : prefixText.Chars().Length) + chars.Length + ((suffixText == null || suffixText.Chars() == null) ? 0 : suffixText.Chars().Length)];
				if (columnIndexes != null)
				{
					result.SetAttributes(columnIndexes);
				}
				int position = 0;
				if (negative)
				{
					buffer[0] = '-';
					position = 1;
				}
				int styleIndex = 0;
				if (prefixText != null)
				{
					if (prefixText.Attributes() != null)
					{
						styleIndex = prefixText.Attributes().Length;
						// When a '-' was written first, the prefix's style positions are shifted
						// by one to match.
						if (position > 0)
						{
							for (int i = 0; i < styleIndex; i++)
							{
								result.SetStyleBits(i, prefixText.GetStyleBits(i) + position);
							}
						}
						else if (styleIndex != columnIndexes.Length)
						{
							global::System.Array.Copy(prefixText.Attributes(), columnIndexes, styleIndex);
						}
					}
					char[] prefixChars = prefixText.Chars();
					if (prefixChars != null)
					{
						global::System.Array.Copy(prefixChars, 0, buffer, position, prefixChars.Length);
						position += prefixChars.Length;
					}
				}
				global::System.Array.Copy(chars, 0, buffer, position, chars.Length);
				position += chars.Length;
				// Suffix style positions are offset by the number of characters already placed, so
				// they point into the combined buffer.
				if (suffixText != null)
				{
					int count = suffixText.Length();
					for (int j = 0; j < count; j++)
					{
						result.SetStyleBits(styleIndex, suffixText.GetStyleBits(j) + position);
						styleIndex++;
					}
					char[] suffixChars = suffixText.Chars();
					if (suffixChars != null)
					{
						global::System.Array.Copy(suffixChars, 0, buffer, position, suffixChars.Length);
						position += suffixChars.Length;
					}
				}
				chars = buffer;
			}
			else if (negative)
			{
				// Without affixes a negative number only gains a leading '-'.
				char[] signed = new char[chars.Length + 1];
				signed[0] = '-';
				global::System.Array.Copy(chars, 0, signed, 1, chars.Length);
				chars = signed;
			}
			result.SetText(ProtectionLevel.Formatted, chars);
		}

		/// <summary>
		/// Returns the digits that fit in the given width, or null when the value is too large for
		/// it. For example, 3.14159 at width 5 is scaled to 3142 and becomes "3.142".
		/// </summary>
		private string FormatDigits(ParseSettings settings, double value, int digits)
		{
			if (value == 0.0)
			{
				return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
			}
			// Values that round to five or more integer digits. For 12345.678 at width 11 the
			// value is scaled by 10^5 to 1234567800, trimmed to "12345678" and split after the
			// fifth digit as "12345.678".
			if (value >= 9999.5)
			{
				if (digits < 5)
				{
					return null;
				}
				global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder(digits);
				int exponent = (int)global::System.Math.Log10(value);
				// Too many integer digits for the width, so scientific notation is used. For
				// 1.23456789e12 at width 11 the width drops to 5, the value is divided by 10^7 and
				// rounds to 123457, giving a mantissa of "1.23457" and exponent +12.
				if (value >= RoundingLimits[digits])
				{
					// Seven positions are reserved instead of six once the exponent needs three
					// digits.
					digits -= ((exponent > 99) ? 7 : 6);
					if (digits > 0)
					{
						value /= global::System.Math.Pow(10.0, exponent - digits);
					}
					else
					{
						value /= global::System.Math.Pow(10.0, exponent);
					}
					stringBuilder.Append((long)(value + 0.5));
					// Rounding up to an extra digit, as 9.9999996 to 10, means the exponent grows
					// by one.
					if (stringBuilder.Length > ((digits > 0) ? (digits + 1) : 1))
					{
						exponent++;
					}
					TrimTrailingZeros(stringBuilder, 0);
					AppendExponent(stringBuilder, exponent);
					return stringBuilder.ToString();
				}
				if (digits > exponent + 2)
				{
					value *= global::System.Math.Pow(10.0, digits - (exponent + 2));
				}
				stringBuilder.Append((long)(value + 0.5));
				// A carry in rounding, as 99999.96 at width 7 becoming 1000000, moves the
				// separator one place right, and the trimmed result is "100000".
				if (stringBuilder.Length > ((digits >= exponent + 2) ? (digits - 1) : digits))
				{
					exponent++;
				}
				TrimTrailingZeros(stringBuilder, exponent);
				if (stringBuilder.Length > exponent + 1)
				{
					stringBuilder.Insert(exponent + 1, decimalSeparator);
				}
				return stringBuilder.ToString();
			}
			if (value < 1.0)
			{
				// Counts the zero before the separator too, so 0.05 gives 2 and is written as
				// "0.0" plus digits.
				int leadingZeros = -(int)global::System.Math.Floor(global::System.Math.Log10(value));
				// Too many leading zeros to show any digit, so scientific notation is used:
				// 1.5e-12 at width 11 is scaled by 10^17 to 150000, trimmed to "15" and written
				// with exponent -12.
				if (leadingZeros >= digits - 1)
				{
					// Widths below five leave no room for an exponent, so the same string as for
					// zero is returned.
					if (digits < 5)
					{
						return global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
					}
					global::System.Text.StringBuilder scientific = new global::System.Text.StringBuilder(digits);
					digits -= ((leadingZeros > 99) ? 7 : 6);
					if (digits > 0)
					{
						value *= global::System.Math.Pow(10.0, digits + leadingZeros);
					}
					else
					{
						value *= global::System.Math.Pow(10.0, leadingZeros);
					}
					scientific.Append((long)(value + 0.5));
					if (scientific.Length > ((digits > 0) ? (digits + 1) : 1))
					{
						leadingZeros--;
					}
					TrimTrailingZeros(scientific, 0);
					AppendExponent(scientific, -leadingZeros);
					return scientific.ToString();
				}
				global::System.Text.StringBuilder fraction = new global::System.Text.StringBuilder(digits);
				// Plain fraction form. For 0.05 at width 11 the value times 10^9 rounds to
				// 50000000 and is trimmed to "0.05".
				if (digits < 5 || leadingZeros < 4 || digits == 6)
				{
					AppendLeadingZeros(fraction, leadingZeros);
					int start = fraction.Length;
					fraction.Append((long)(value * global::System.Math.Pow(10.0, digits - 2) + 0.5));
					// Rounding gained a digit, as 0.0999999999999 becoming 100000000, so one
					// leading zero is dropped and the result trims to "0.1".
					if (fraction.Length - start > digits - 1 - leadingZeros)
					{
						if (leadingZeros > 1)
						{
							fraction.Remove(start - 1, 1);
							start -= 2;
						}
						else
						{
							fraction.Remove(0, 2);
							start = 0;
						}
					}
					TrimTrailingZeros(fraction, start);
					return fraction.ToString();
				}
				// With exactly four leading zeros, a value that rounds up to three, as 0.00099999
				// at width 7, is written as "0.001".
				if (leadingZeros == 4)
				{
					long rounded = (long)(value * global::System.Math.Pow(10.0, digits - 2) + 0.5);
					string text = rounded.ToString();
					if (text.Length > digits - 5)
					{
						AppendLeadingZeros(fraction, 3);
						fraction.Append(text[0]);
						return fraction.ToString();
					}
				}
				if (digits > 6)
				{
					value *= global::System.Math.Pow(10.0, digits + leadingZeros - 6);
				}
				else
				{
					value *= global::System.Math.Pow(10.0, leadingZeros);
				}
				fraction.Append((long)(value + 0.5));
				bool carried = false;
				// A carry in rounding forces exponent form with one fewer leading zero.
				if (fraction.Length > digits - 5)
				{
					leadingZeros--;
					carried = true;
				}
				TrimTrailingZeros(fraction, 0);
				// Short mantissas are shown in full: 1.2e-6 at width 11 gives "0.0000012", while
				// 1.23456e-6 keeps six digits and takes exponent form.
				if (!carried && fraction.Length < digits - leadingZeros)
				{
					string mantissa = fraction.ToString();
					fraction.Length = 0;
					AppendLeadingZeros(fraction, leadingZeros);
					fraction.Append(mantissa);
					return fraction.ToString();
				}
				AppendExponent(fraction, -leadingZeros);
				return fraction.ToString();
			}
			// Between one and 9999.5 only a width check is needed: at width 3, 123 reaches the
			// limit 99.5 and yields null.
			if (value >= RoundingLimits[digits])
			{
				return null;
			}
			int magnitude;
			if (value >= 1000.0)
			{
				magnitude = 3;
			}
			else if (value >= 100.0)
			{
				magnitude = 2;
			}
			else if (value >= 10.0)
			{
				magnitude = 1;
			}
			else
			{
				magnitude = 0;
			}
			if (digits > magnitude + 2)
			{
				value *= global::System.Math.Pow(10.0, digits - magnitude - 2);
			}
			global::System.Text.StringBuilder plain = new global::System.Text.StringBuilder(digits);
			plain.Append((long)(value + 0.5));
			// A carry, as 9.99996 at width 5 rounding to 10000, adds one integer digit, and the
			// trimmed result is "10".
			if (plain.Length > ((digits >= magnitude + 2) ? (digits - 1) : digits))
			{
				magnitude++;
			}
			TrimTrailingZeros(plain, magnitude);
			if (plain.Length > magnitude + 1)
			{
				plain.Insert(magnitude + 1, decimalSeparator);
			}
			return plain.ToString();
		}

		/// <summary>
		/// Never trims at or before minIndex, so integer digits placed there survive even when they
		/// are zeros.
		/// </summary>
		private void TrimTrailingZeros(global::System.Text.StringBuilder builder, int minIndex)
		{
			int last = builder.Length - 1;
			while (last > minIndex && builder[last] == '0')
			{
				last--;
			}
			builder.Length = last + 1;
		}

		/// <summary>
		/// The count includes the zero before the separator: 1 gives "0." and 3 gives "0.00".
		/// </summary>
		private void AppendLeadingZeros(global::System.Text.StringBuilder builder, int count)
		{
			builder.Append('0');
			builder.Append(decimalSeparator);
			for (int i = 1; i < count; i++)
			{
				builder.Append('0');
			}
		}

		/// <summary>
		/// Adds a separator only after a first digit that has others following it, then a sign and
		/// an exponent padded to at least two digits, so 5 becomes "+05" and 123 stays "+123".
		/// </summary>
		private void AppendExponent(global::System.Text.StringBuilder builder, int exponent)
		{
			if (builder.Length > 1)
			{
				builder.Insert(1, decimalSeparator);
			}
			builder.Append(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			if (exponent < 0)
			{
				builder.Append('-');
				exponent = -exponent;
			}
			else
			{
				builder.Append('+');
			}
			if (exponent < 10)
			{
				builder.Append('0');
			}
			builder.Append(exponent);
		}

		public override ProtectionLevel Parser()
		{
			return ProtectionLevel.None;
		}

		private void ApplySymbols(FormatContext formatContext)
		{
			decimalSeparator = formatContext.Symbols().DecimalSeparator();
		}

		/// <summary>
		/// Re-reads the decimal separator when a new context is attached.
		/// </summary>
		public override void Register(FormatContext formatContext)
		{
			ApplySymbols(formatContext);
		}

		/// <summary>
		/// Entry n is 10^n minus 0.5 for n from 1 to 15; a value at or above it rounds to more than
		/// n integer digits and so cannot fit in width n.
		/// </summary>
		static GeneralNumberFormat()
		{
			RoundingLimits = new double[17]
			{
				0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9999999.5, 99999999.5, 999999999.5,
				9999999999.5, 99999999999.5, 999999999999.5, 9999999999999.5, 99999999999999.5, 999999999999999.5, 1E+16
			};
		}
	}
