/*
 * Formats numbers as fractions from a number-format pattern that has an optional whole-number
 * part, a numerator and a denominator. ParseFormat splits the pattern at the slash and builds one
 * sub-formatter for each part (igr, igt, igu), plus igs, which prints a value that has no
 * fractional remainder. It also collects the parts' column indexes into igv. Format splits the
 * value and takes the denominator either from the fixed number in igx or from a search in
 * FindDenominator, then joins the parts' output around a '/'. Format and the rounding override
 * both read the fields that ParseFormat fills, so ParseFormat must have run first.
 */
using System;
using System.Text;
internal partial class ArrayNode : ScaledNumberWriter
{
	internal ArrayNode(ColorTagParser parser, string format)
		: base(parser, format)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] GetColumnIndexes()
	{
		// Null when none of the sub-formatters built in ParseFormat reported any column indexes.
		return igv;
	}
	protected override void ParseFormat(char[] format, int start, int end)
	{
		int stringKey = 6;
		StringBuilder text = new StringBuilder(end - start);
		// The pattern is first normalised by ParseNumberFormat, and all scanning below runs over
		// that result rather than the caller's array.
		ParseNumberFormat(format, start, end, text);
		format = text.ToString().ToCharArray();
		start = 0;
		end = format.Length;
		text.Length = 0;
		// The first pass only records positions and writes no output. integerEnd marks the end of
		// a digit group that comes before the numerator's group, slashIndex marks the '/', and
		// padQuestion and alignSpaces record whether '?' placeholders need a space-padded
		// whole-number pattern.
		int integerEnd = -1;
		int slashIndex = -1;
		int lastDigit = -1;
		bool padQuestion = false;
		bool alignSpaces = false;
		while (start < end)
		{
			char c = format[start];
			if (c == '#' || c == '0')
			{
				// A digit placeholder after a gap starts a new group, so the previous group
				// becomes the whole-number part; for example, "# ?/?" sets integerEnd to 1.
				if (lastDigit > 0 && lastDigit < start)
				{
					integerEnd = lastDigit;
					padQuestion = false;
				}
				start++;
				lastDigit = start;
			}
			else if (c == '?')
			{
				if (lastDigit > 0 && lastDigit < start)
				{
					integerEnd = lastDigit;
				}
				padQuestion = true;
				start++;
				lastDigit = start;
			}
			else if (c == '/')
			{
				slashIndex = start;
				// Without a whole-number part the denominator scan is skipped, and padQuestion is
				// cleared, because the aligned builder is only created when integerEnd > -1.
				if (integerEnd < 0)
				{
					padQuestion = false;
					start = end;
				}
				else if (padQuestion)
				{
					alignSpaces = true;
					start = end;
				}
				else
				{
					start++;
					lastDigit = -1;
					bool questionFirst = true;
					while (start < end)
					{
						char d = format[start];
						if (d == '#' || d == '0')
						{
							start++;
							lastDigit = start;
							if (!alignSpaces)
							{
								questionFirst = false;
							}
						}
						else if (d == '?')
						{
							alignSpaces = true;
							start++;
							lastDigit = start;
						}
						else if (lastDigit <= -1)
						{
							start = ValueWriterBase.SkipQuotedSegment(format, start, end);
						}
						else if (d > '0' && d <= '9')
						{
							start++;
							lastDigit = start;
						}
						else
						{
							start = end;
						}
					}
					// padQuestion here means the numerator's placeholders must also be padded in
					// the aligned pattern.
					if (alignSpaces && questionFirst)
					{
						padQuestion = true;
					}
				}
			}
			else
			{
				start = ValueWriterBase.SkipQuotedSegment(format, start, end);
			}
		}
		// The second pass builds the whole-number pattern. plain stays true only for one unbroken
		// run of '#' and '0' with no '?', '*' or '_', and a plain pattern selects
		// ScientificFormatter instead of NumericFormatParser.
		bool plain = true;
		bool zeroFill = false;
		StringBuilder aligned = null;
		bool alignedPlain = true;
		System.Collections.ArrayList indexes = new System.Collections.ArrayList();
		lastDigit = -1;
		start = 0;
		if (integerEnd > -1)
		{
			text.Length = 0;
			while (start < integerEnd)
			{
				char c = format[start];
				switch (c)
				{
				case '#':
					if (lastDigit > -1 && lastDigit < start)
					{
						plain = false;
					}
					// Once a '0' has been seen, every later '#' placeholder is written as '0'.
					text.Append(zeroFill ? '0' : '#');
					lastDigit = start + 1;
					start++;
					break;
				case '0':
					if (lastDigit > -1 && lastDigit < start)
					{
						plain = false;
					}
					zeroFill = true;
					text.Append('0');
					lastDigit = start + 1;
					start++;
					break;
				case '?':
					text.Append('?');
					plain = false;
					lastDigit = start + 1;
					start++;
					break;
				case '*':
				case '_':
					plain = false;
					text.Append(c);
					start++;
					if (start < end)
					{
						text.Append(format[start]);
						start++;
					}
					break;
				case '[':
					start = context.ParseColorTag(format, start, end, text, false);
					break;
				default:
					start = AppendPlainText(format, start, end, text);
					break;
				}
			}
			// The aligned copy ends in a space and gets further padding for the fraction below, so
			// that a value with no fractional remainder is laid out like one that has a fraction.
			if (alignSpaces)
			{
				aligned = new StringBuilder(format.Length);
				aligned.Append(text.ToString());
				if (!zeroFill)
				{
					// The character at integerEnd - 1 is replaced by '0', which makes the last
					// whole-number placeholder a zero placeholder.
					aligned[integerEnd - 1] = '0';
				}
				aligned.Append(' ');
				alignedPlain = plain;
			}
			else if (!zeroFill)
			{
				text[integerEnd - 1] = '0';
			}
			if (plain)
			{
				igr = new ScientificFormatter(context, text.ToString());
			}
			else
			{
				NumericFormatParser integerPart = new NumericFormatParser(context, text.ToString());
				AddIndexes(integerPart.GetColumnIndexes(), indexes);
				igr = integerPart;
				igw = integerPart.GetColumnIndexes();
			}
		}
		// The third pass builds the numerator pattern, from integerEnd (or 0 when there is no
		// whole-number part) up to the slash.
		plain = true;
		zeroFill = false;
		text.Length = 0;
		lastDigit = -1;
		while (start < slashIndex)
		{
			char c = format[start];
			switch (c)
			{
			case '?':
				text.Append('?');
				plain = false;
				if (padQuestion)
				{
					aligned.Append(' ');
				}
				lastDigit = text.Length;
				start++;
				break;
			case '[':
				start = context.ParseColorTag(format, start, end, text, false);
				break;
			case '*':
			case '_':
				plain = false;
				text.Append(c);
				if (padQuestion)
				{
					alignedPlain = false;
					aligned.Append(c);
				}
				start++;
				if (start < end)
				{
					text.Append(format[start]);
					if (padQuestion)
					{
						aligned.Append(format[start]);
					}
					start++;
				}
				break;
			// A '#' that comes before any '0' is dropped. lastDigit records where a '0' must later
			// be inserted, encoded as -(length) - 2, so -2 means position 0.
			case '#':
				if (zeroFill)
				{
					text.Append('0');
				}
				else
				{
					lastDigit = -text.Length - 2;
				}
				start++;
				break;
			case '0':
				zeroFill = true;
				text.Append('0');
				if (padQuestion)
				{
					alignedPlain = false;
					aligned.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				start++;
				break;
			default:
				if (padQuestion)
				{
					alignedPlain = false;
					AppendAsPadding(format, start, end, aligned);
				}
				start = AppendPlainText(format, start, end, text);
				break;
			}
		}
		// When there is no '0', one zero placeholder is still guaranteed: a trailing '?'
		// (lastDigit > 0) is replaced, or a '0' is inserted where a dropped '#' was. For example,
		// "#" alone yields the text "0".
		if (!zeroFill)
		{
			if (lastDigit > 0)
			{
				text[lastDigit - 1] = '0';
			}
			else if (lastDigit < -1)
			{
				text.Insert(-lastDigit - 2, '0');
			}
		}
		if (plain)
		{
			igt = new ScientificFormatter(context, text.ToString());
		}
		else
		{
			NumericFormatParser numeratorPart = new NumericFormatParser(context, text.ToString());
			AddIndexes(numeratorPart.GetColumnIndexes(), indexes);
			igt = numeratorPart;
		}
		if (padQuestion)
		{
			aligned.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		}
		// The fourth pass skips the '/', builds the denominator pattern, and accumulates any
		// literal denominator into igx.
		plain = true;
		zeroFill = false;
		text.Length = 0;
		lastDigit = -1;
		igx = 0;
		int digitCount = 0;
		start++;
		while (start < end)
		{
			char c = format[start];
			switch (c)
			{
			case '?':
				// A placeholder separated by a gap from earlier denominator digits is not counted
				// in digitCount.
				if (lastDigit > -1 && lastDigit < start)
				{
					text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				else
				{
					text.Append('?');
					digitCount++;
					plain = false;
					if (alignSpaces)
					{
						aligned.Append(' ');
					}
					lastDigit = start + 1;
				}
				start++;
				break;
			case '[':
				start = context.ParseColorTag(format, start, end, text, false);
				break;
			case '*':
			case '_':
				plain = false;
				text.Append(c);
				if (alignSpaces)
				{
					alignedPlain = false;
					aligned.Append(c);
				}
				start++;
				if (start < end)
				{
					text.Append(format[start]);
					if (alignSpaces)
					{
						aligned.Append(format[start]);
					}
					start++;
				}
				break;
			case '#':
				if (lastDigit > -1 && lastDigit < start)
				{
					text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				else
				{
					text.Append(zeroFill ? '0' : '#');
					digitCount++;
					lastDigit = start + 1;
				}
				start++;
				break;
			case '0':
				if (lastDigit > -1 && lastDigit < start)
				{
					text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				else
				{
					zeroFill = true;
					text.Append('0');
					digitCount++;
					// A '0' directly after literal digits extends the fixed denominator, so "/10"
					// first gives igx 1 and then 10.
					if (igx > 0)
					{
						igx *= 10;
					}
					lastDigit = start + 1;
				}
				if (alignSpaces)
				{
					alignedPlain = false;
					aligned.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				start++;
				break;
			default:
				// The digits 1-9 count toward a fixed denominator only before any digit or
				// directly after one, so "/16" yields igx 16.
				if ((lastDigit < 0 || lastDigit == start) && c > '0' && c <= '9')
				{
					if (igx > 0)
					{
						igx = igx * 10 + (c - '0');
					}
					else
					{
						igx = c - '0';
					}
					text.Append(c);
					lastDigit = start + 1;
					start++;
				}
				else
				{
					if (alignSpaces && lastDigit > -1)
					{
						alignedPlain = false;
						AppendAsPadding(format, start, end, aligned);
					}
					start = AppendPlainText(format, start, end, text);
				}
				break;
			}
		}
		// A fixed denominator is formatted with CellFormatWriter. Otherwise igx becomes minus the
		// placeholder count; for example, "/??" gives -2, which FindDenominator turns into a
		// search limit of 100.
		if (igx != 0)
		{
			igu = new CellFormatWriter(context, text.ToString());
		}
		else
		{
			igu = CreateFormatter(plain, text, indexes);
			igx = -digitCount;
		}
		if (indexes.Count > 0)
		{
			igv = new int[indexes.Count];
			for (int i = 0; i < igv.Length; i++)
			{
				igv[i] = (int)indexes[i];
			}
		}
		// igs is the pattern that WriteWhole uses: the padded copy when alignment is needed,
		// otherwise the whole-number formatter. It stays null only when there is no whole-number
		// part, and in that case WriteWhole is never reached.
		if (alignSpaces)
		{
			if (alignedPlain)
			{
				igs = new ScientificFormatter(context, aligned.ToString());
			}
			else
			{
				NumericFormatParser alignedPart = new NumericFormatParser(context, aligned.ToString());
				igw = alignedPart.GetColumnIndexes();
				igs = alignedPart;
			}
		}
		else if (igr != null)
		{
			igs = igr;
		}
	}
	/// <summary>
	/// Turns literal text into '_'-prefixed pairs, the format-code form that reserves a character's
	/// width without printing it. A quoted run is copied up to its closing quote, and a backslash
	/// escape contributes only its escaped character. The caller advances start separately through
	/// AppendPlainText.
	/// </summary>
	private void AppendAsPadding(char[] format, int start, int end, StringBuilder output)
	{
		char c = format[start];
		if (c == '"')
		{
			start++;
			while (start < end)
			{
				if (format[start] == '"')
				{
					return;
				}
				output.Append('_');
				output.Append(format[start]);
				start++;
			}
		}
		else if (c == '\\')
		{
			output.Append('_');
			start++;
			if (start < end)
			{
				output.Append(format[start]);
			}
		}
		else
		{
			output.Append('_');
			output.Append(format[start]);
		}
	}
	/// <summary>
	/// Clears text after use so the caller can reuse the builder. A non-plain pattern goes to
	/// RoundingFormatToken and adds its column indexes to the list.
	/// </summary>
	private ScaledNumberWriter CreateFormatter(bool plain, StringBuilder text, System.Collections.ArrayList indexes)
	{
		ScaledNumberWriter result = null;
		if (plain)
		{
			result = new ScientificFormatter(context, text.ToString());
		}
		else
		{
			RoundingFormatToken token = new RoundingFormatToken(context, text.ToString());
			AddIndexes(token.GetColumnIndexes(), indexes);
			result = token;
		}
		text.Length = 0;
		return result;
	}
	private void AddIndexes(int[] source, System.Collections.ArrayList target)
	{
		if (source != null)
		{
			for (int i = 0; i < source.Length; i++)
			{
				target.Add(source[i]);
			}
		}
	}
	/// <summary>
	/// Rounds the magnitude to the nearest multiple of 1/denominator, where the denominator is
	/// fixed by igx or found for the fractional part. For example, igx 4 and 2.3 give floor(9.2 +
	/// 0.5) / 4 = 2.25. Zero returns early, and the sign is restored at the end.
	/// </summary>
	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		bool negative = value < 0.0;
		if (negative)
		{
			value = -value;
		}
		int denominator;
		if (igx <= 0)
		{
			denominator = FindDenominator(value - Math.Floor(value));
		}
		else
		{
			denominator = igx;
		}
		value = Math.Floor(value * denominator + 0.5) / denominator;
		return negative ? -value : value;
	}
	internal override void Format(ParseSettings settings, double value, StyledText output)
	{
		StringBuilder text = new StringBuilder();
		bool negative = value < 0.0;
		if (negative)
		{
			value = -value;
		}
		// With a whole-number part, only the fractional remainder goes into the fraction, and an
		// exact integer is printed through WriteWhole. Without one, value keeps its whole part and
		// the fraction may be improper; for example, 2.5 over 4 becomes 10/4.
		double whole = Math.Floor(value);
		if (igr != null)
		{
			value -= whole;
			if (value == 0.0)
			{
				WriteWhole(settings, negative ? -whole : whole, output, text);
				return;
			}
		}
		double numerator;
		int denominator;
		if (igx > 0)
		{
			numerator = value * igx;
			// A numerator of 32767.5 or more is not formatted; only settings.Separator is written,
			// as a single character.
			if (numerator >= 32767.5)
			{
				output.SetSingleChar(settings.Separator);
				return;
			}
			if (igr != null)
			{
				// A numerator that rounds to 0 or to the denominator itself carries into the whole
				// part; for example, 2.99 over 4 gives 3.96, which rounds to 4 and prints 3.
				int rounded = (int)(numerator + 0.5);
				if (rounded == 0)
				{
					WriteWhole(settings, negative ? -whole : whole, output, text);
					return;
				}
				if (rounded == igx)
				{
					WriteWhole(settings, negative ? -whole - 1.0 : whole + 1.0, output, text);
					return;
				}
			}
			denominator = igx;
		}
		else
		{
			if (value != 0.0)
			{
				denominator = FindDenominator(igr != null ? value : value - whole);
				numerator = value * denominator;
			}
			else
			{
				numerator = 0.0;
				denominator = 1;
			}
			// Without a whole-number part, a numerator that rounds to 0 keeps its value over 1,
			// and one that rounds to the denominator becomes 1/1.
			int rounded = (int)(numerator + 0.5);
			if (rounded == 0)
			{
				if (igr != null)
				{
					WriteWhole(settings, negative ? -whole : whole, output, text);
					return;
				}
				denominator = 1;
			}
			else if (rounded == denominator)
			{
				if (igr != null)
				{
					WriteWhole(settings, negative ? -whole - 1.0 : whole + 1.0, output, text);
					return;
				}
				numerator = 1.0;
				denominator = 1;
			}
		}
		int written = 0;
		if (igv != null)
		{
			output.SetAttributes(igv);
		}
		// The minus sign goes before the whole part, and negative is then cleared so the numerator
		// is not signed twice. written carries the running count from each AppendNumberText call
		// into the next.
		if (igr != null)
		{
			if (negative)
			{
				text.Append('-');
			}
			written = AppendNumberText(output, igr.Format(settings, TypeCode.Double, whole), text, 0);
			negative = false;
		}
		written = AppendNumberText(output, igt.Format(settings, TypeCode.Double, negative ? -numerator : numerator), text, written);
		text.Append('/');
		if (igu != null)
		{
			written = AppendNumberText(output, igu.Format(settings, TypeCode.Int32, denominator), text, written);
		}
		output.SetText(ProtectionLevel.Content, text.ToString().ToCharArray());
	}
	/// <summary>
	/// Called only from branches where igr is set, so igs is never null here. It applies igw rather
	/// than igv.
	/// </summary>
	private void WriteWhole(ParseSettings settings, double value, StyledText output, StringBuilder text)
	{
		output.SetAttributes(igw);
		AppendNumberText(output, igs.Format(settings, TypeCode.Double, value), text, 0);
		output.SetText(ProtectionLevel.Content, text.ToString().ToCharArray());
	}
	/// <summary>
	/// Tries every denominator from 2 up to 10^(-igx) - 1 and keeps the one whose multiple of
	/// fraction lies nearest an integer, with the smallest candidate winning ties. For example,
	/// 0.75 with igx -1 tests 2 to 9 and returns 4. When the limit is 2 or less, the loop does not
	/// run and 2 is returned.
	/// </summary>
	private int FindDenominator(double fraction)
	{
		int limit = (int)Math.Pow(10.0, -igx);
		int result = 2;
		double bestError = 1.0;
		for (int candidate = 2; candidate < limit; candidate++)
		{
			double error = fraction * candidate;
			error -= Math.Floor(error);
			if (error >= 0.5)
			{
				error = 1.0 - error;
			}
			if (error < bestError)
			{
				bestError = error;
				result = candidate;
			}
		}
		return result;
	}
	/// <summary>
	/// Only the numerator and denominator formatters are registered; igr and igs are not.
	/// </summary>
	public override void Register(FormatContext formatContext)
	{
		igt.Register(formatContext);
		igu.Register(formatContext);
	}
}
