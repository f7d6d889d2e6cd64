internal partial class TextSegmentParser : DateFormatBase
{
	/// <summary>
	/// Passes the parser and format text to the base constructor, which is expected to call Parse
	/// to fill the segment list, offsets, tolerance and flags.
	/// </summary>
	internal TextSegmentParser(ColorTagParser parser, string format) : base(parser, format)
	{
	}

	/// <summary>
	/// Returns the column indexes collected from every number section in Parse; Parse leaves the
	/// field unassigned when no number section reports any.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] Offsets()
	{
		return offsets;
	}

	internal override StyledText Format(FormatContext2 context, System.DateTime date, double value, bool adjust)
	{
		// Rounding applies only when the caller asks for it, a tolerance is in effect and at least
		// one date segment made the format complete.
		if (adjust && toleranceMs != 0 && IsComplete())
		{
			// Dates above threshold (DateTime.MaxValue minus the tolerance) are formatted
			// unshifted, because AddMilliseconds would throw ArgumentOutOfRangeException past
			// MaxValue.
			if (date.CompareTo(threshold) > 0)
			{
				StyledText result = base.Format(context, date, value, adjust);
				if (result.Kind() == ValueKind4.Date)
				{
					result.SetColor(context.CurrentColor());
				}
				return result;
			}
			// With the default 500 ms tolerance, 12:00:00.700 becomes 12:00:01.200 before any
			// segment sees it.
			date = date.AddMilliseconds(toleranceMs);
		}
		// The base pass decides whether the value is a date at all; anything else is returned
		// unchanged, without the segment loop.
		StyledText text = base.Format(context, date, value, false);
		if (text.Kind() != ValueKind4.Date)
		{
			return text;
		}
		if (offsets != null)
		{
			text.SetFlags(offsets);
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		int position = 0;
		int index = 0;
		while (index < segments.Length)
		{
			if (segments[index].GetValueKind() == ValueKind4.Number)
			{
				// Number sections are not given the date; each formats the constant 0.0, and
				// AppendNumber merges that into the shared text at the running position.
				position = AppendNumber(text, ((NumberFormatter4)segments[index]).Format(context, System.TypeCode.Double, 0.0), stringBuilder, position);
			}
			else
			{
				StyledText part = ((DateFormatBase)segments[index]).Format(context, date, value, false);
				stringBuilder.Append(part.Chars());
			}
			index++;
		}
		// The result is relabelled as Text, matching ResultKind.
		text.SetKindAndText(ValueKind4.Text, stringBuilder.ToString());
		return text;
	}

	protected override void Parse(char[] chars, int start, int end)
	{
		// Parsing resets every flag, so the same instance can be parsed again without carrying
		// state over.
		isMarked = false;
		isComplete = false;
		toleranceMs = 500;
		bool inDateText = false;
		bool inNumberText = false;
		System.Collections.ArrayList items = new System.Collections.ArrayList(3);
		System.Collections.ArrayList indexes = new System.Collections.ArrayList(3);
		System.Text.StringBuilder buffer = new System.Text.StringBuilder(end - start);
		// The range is normalised into a fresh array first, so all later indexes are relative to
		// that array rather than the caller's buffer.
		Normalize(chars, start, end, buffer);
		chars = buffer.ToString().ToCharArray();
		buffer.Length = 0;
		start = 0;
		end = chars.Length;
		while (start < end)
		{
			char c = chars[start];
			switch (c)
			{
			// These characters consume the next character as well, if there is one, for example
			// "_)" or "*-".
			case '*':
			case '_':
				if (inDateText)
				{
					items.Add(buffer.ToString());
					buffer.Length = 0;
					inDateText = false;
				}
				inNumberText = true;
				buffer.Append(chars[start]);
				start++;
				if (start < end)
				{
					buffer.Append(chars[start]);
					start++;
				}
				break;
			case '.':
			{
				// A dot only starts fractional seconds directly after 's'; in "ss.000" the three
				// zeros give a three-digit fraction and a tolerance of 0.
				if (start > 0 && chars[start - 1] == 's')
				{
					start++;
					int fractionStart = start;
					while (start < end && chars[start] == '0')
					{
						start++;
					}
					// With no zeros after the dot, the dot is kept as literal text; it has already
					// been skipped, so the loop still advances.
					if (start <= fractionStart)
					{
						buffer.Append('.');
					}
					else
					{
						AddSegment(items, indexes, buffer, inDateText, inNumberText, new FractionalSecondsFormatter(Context, null, null, start - fractionStart));
						inDateText = false;
						inNumberText = false;
						int digits = start - fractionStart;
						switch (digits)
						{
						case 1:
							toleranceMs = System.Math.Min(50, toleranceMs);
							break;
						case 2:
							toleranceMs = System.Math.Min(5, toleranceMs);
							break;
						default:
							toleranceMs = 0;
							break;
						}
					}
				}
				else
				{
					buffer.Append('.');
					start++;
				}
				break;
			}
			case 'A':
			case 'a':
			{
				// Fewer than two characters after the letter cannot form "a/p" or "AM/PM", so the
				// letter is read as ordinary text.
				if (start + 2 >= chars.Length)
				{
					start = ReadSegment(chars, start, chars.Length, buffer);
					break;
				}
				char next = chars[start + 1];
				if (next == '/')
				{
					if (chars[start + 2] == 'p' || chars[start + 2] == 'P')
					{
						AddSegment(items, indexes, buffer, inDateText, inNumberText, new PairSegment(Context, null, null, new string(chars, start, 1), new string(chars, start + 2, 1)));
						inDateText = false;
						inNumberText = false;
						start += 3;
						SetOption(128, true);
					}
					else
					{
						start = ReadSegment(chars, start, chars.Length, buffer);
					}
				}
				else if (next == 'A' || next == 'a')
				{
					// Runs of three or more letters become a number section, with the flag set for
					// four or more. "AAA" gives false and "AAAA" gives true, while "AA" falls back
					// to text.
					int position = start + 2;
					while (position < chars.Length && (chars[position] == 'A' || chars[position] == 'a'))
					{
						position++;
					}
					if (position - start <= 2)
					{
						start = ReadSegment(chars, start, chars.Length, buffer);
					}
					else
					{
						AddSegment(items, indexes, buffer, inDateText, inNumberText, new NumberSectionFormatter(Context, null, null, position - start > 3));
						inDateText = false;
						inNumberText = false;
						start = position;
					}
				}
				else if (next == 'M' || next == 'm')
				{
					// "AM/PM" needs indexes start+2 through start+4, which is why start+4 is
					// checked before reading them.
					if (chars[start + 2] == '/' && start + 4 < chars.Length && (chars[start + 3] == 'p' || chars[start + 3] == 'P') && (chars[start + 4] == 'm' || chars[start + 4] == 'M'))
					{
						AddSegment(items, indexes, buffer, inDateText, inNumberText, new PairSegment(Context, null, null, new string(chars, start, 2), new string(chars, start + 3, 2)));
						inDateText = false;
						inNumberText = false;
						SetOption(128, true);
						start += 5;
					}
					else
					{
						start = ReadSegment(chars, start, chars.Length, buffer);
					}
				}
				else
				{
					start = ReadSegment(chars, start, chars.Length, buffer);
				}
				break;
			}
			case 'G':
			case 'H':
			case 'd':
			case 'g':
			case 'h':
			case 'm':
			case 's':
			case 'y':
				// Switching from number text to a date letter closes the pending number section
				// first, so the two kinds never share the buffer.
				if (inNumberText)
				{
					FlushNumber(items, indexes, buffer);
					inNumberText = false;
				}
				inDateText = true;
				buffer.Append(chars[start]);
				start++;
				break;
			case 'M':
			{
				int monthStart = start;
				start++;
				while (start < end && chars[start] == 'M')
				{
					start++;
				}
				// Exactly five Ms become a month-initial segment; "MMM" or "MMMMMM" stays literal
				// date text for the locale formatter.
				if (start - monthStart == 5)
				{
					AddSegment(items, indexes, buffer, inDateText, inNumberText, new MonthInitialFormatter(Context, null, null));
					inDateText = false;
					inNumberText = false;
				}
				else
				{
					if (inNumberText)
					{
						FlushNumber(items, indexes, buffer);
						inNumberText = false;
					}
					inDateText = true;
					while (monthStart < start)
					{
						buffer.Append('M');
						monthStart++;
					}
				}
				break;
			}
			case '[':
			{
				int unit = -1;
				if (start + 1 < end)
				{
					switch (chars[start + 1])
					{
					case 'H':
					case 'h':
						unit = 0;
						break;
					case 'M':
					case 'm':
						unit = 1;
						break;
					case 'S':
					case 's':
						unit = 2;
						break;
					}
				}
				if (unit <= -1)
				{
					// Brackets that are not followed by H, M or S are handed to the colour-tag
					// parser, which returns the next position to read.
					start = Context.ParseColorTag(chars, start, end, buffer, false);
					break;
				}
				isMarked = true;
				start += 2;
				int tokenStart = start;
				while (start < end && chars[start] != ']')
				{
					start++;
				}
				start++;
				// The length counts from after the unit letter through the closing bracket, so
				// "[h]" gives 1 and "[hh]" gives 2.
				AddSegment(items, indexes, buffer, inDateText, inNumberText, new DurationFormat(Context, null, null, unit, start - tokenStart));
				inDateText = false;
				inNumberText = false;
				break;
			}
			case '\u4E0A':
				// Needs two characters after the slash, so start + 4 must lie inside the array.
				if (start + 4 < chars.Length && chars[start + 1] == UnitScale.AmText[1] && chars[start + 2] == '/' && chars[start + 3] == UnitScale.PmText[0] && chars[start + 4] == UnitScale.PmText[1])
				{
					AddSegment(items, indexes, buffer, inDateText, inNumberText, new PairSegment(Context, null, null, new string(chars, start, 2), new string(chars, start + 3, 2)));
					inDateText = false;
					inNumberText = false;
					SetOption(128, true);
					start += 5;
				}
				else
				{
					buffer.Append(chars[start]);
					start++;
				}
				break;
			default:
				start = ReadSegment(chars, start, end, buffer);
				break;
			}
		}
		// Text left in the buffer at the end is flushed the same way as in AddSegment; plain
		// literal text becomes the suffix of the last item, or the only item if there is none.
		if (inDateText)
		{
			items.Add(buffer.ToString());
		}
		else if (inNumberText)
		{
			FlushNumber(items, indexes, buffer);
		}
		else if (buffer.Length > 0)
		{
			if (items.Count > 0)
			{
				((ISegment)items[items.Count - 1]).SetSuffix(Unescape(buffer));
			}
			else
			{
				items.Add(buffer.ToString());
			}
		}
		if (items.Count > 0)
		{
			segments = new Evaluator2[items.Count];
			int index = 0;
			while (index < segments.Length)
			{
				if (items[index] is string)
				{
					string text = (string)items[index];
					char[] array = text.ToCharArray();
					// Once an a/p or AM/PM pair was seen, 'H' in date text becomes 'h'; otherwise
					// every 'h' becomes 'H'.
					if (HasOption(128))
					{
						if (CellValueWriter.ReplaceChars(array, 0, array.Length, 'H', 'h'))
						{
							text = new string(array);
						}
					}
					else if (CellValueWriter.ReplaceChars(array, 0, array.Length, 'h', 'H'))
					{
						text = new string(array);
					}
					segments[index] = new LocaleDateFormatter(Context, text, false);
					// Any literal date text makes the format complete; other items count only if
					// they report Text kind and are complete themselves.
					isComplete = true;
				}
				else
				{
					segments[index] = (Evaluator2)items[index];
					if (!isComplete && segments[index].GetValueKind() == ValueKind4.Text)
					{
						isComplete = ((DateFormatBase)segments[index]).IsComplete();
					}
				}
				index++;
			}
		}
		if (indexes.Count > 0)
		{
			offsets = new int[indexes.Count];
			int position = 0;
			while (position < offsets.Length)
			{
				offsets[position] = (int)indexes[position];
				position++;
			}
		}
		// The threshold is computed only for a positive tolerance; Format also skips rounding at
		// zero, so it is never read then.
		if (toleranceMs > 0)
		{
			threshold = System.DateTime.MaxValue.AddMilliseconds(-toleranceMs);
		}
	}

	/// <summary>
	/// Pending date or number text becomes its own item before the segment is added; plain literal
	/// text is instead unescaped into the segment's prefix.
	/// </summary>
	private void AddSegment(System.Collections.ArrayList items, System.Collections.ArrayList indexes, System.Text.StringBuilder buffer, bool isDateText, bool isNumberText, ISegment segment)
	{
		if (isDateText)
		{
			items.Add(buffer.ToString());
			buffer.Length = 0;
		}
		else if (isNumberText)
		{
			FlushNumber(items, indexes, buffer);
		}
		else if (buffer.Length > 0)
		{
			segment.SetPrefix(Unescape(buffer));
		}
		items.Add(segment);
	}

	/// <summary>
	/// The buffered text becomes a number section, and the column indexes it reports are appended
	/// in order for Offsets.
	/// </summary>
	private void FlushNumber(System.Collections.ArrayList items, System.Collections.ArrayList indexes, System.Text.StringBuilder buffer)
	{
		NumberFormatter4 item = new NumberFormatter4(Context, buffer.ToString());
		buffer.Length = 0;
		items.Add(item);
		int[] array = item.GetColumnIndexes();
		for (int i = 0; i < array.Length; i++)
		{
			int value = array[i];
			indexes.Add(value);
		}
	}

	/// <summary>
	/// Quote marks are removed but their contents kept, and a backslash is removed while the
	/// character after it is kept, so "ab"\- yields ab-. The buffer is cleared afterwards.
	/// </summary>
	private string Unescape(System.Text.StringBuilder buffer)
	{
		for (int i = 0; i < buffer.Length; i++)
		{
			char c = buffer[i];
			if (c == '"')
			{
				buffer.Remove(i, 1);
				// An unclosed quote runs to the end of the buffer.
				while (i < buffer.Length)
				{
					if (buffer[i] == '"')
					{
						buffer.Remove(i, 1);
						// Stepping back makes the outer loop's increment land on the character
						// after the removed closing quote.
						i--;
						break;
					}
					i++;
				}
			}
			else if (c == '\\')
			{
				buffer.Remove(i, 1);
			}
		}
		string result = buffer.ToString();
		buffer.Length = 0;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsMarked()
	{
		return isMarked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsComplete()
	{
		return isComplete;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind4 ResultKind()
	{
		return ValueKind4.Text;
	}

	/// <summary>
	/// Each segment writes itself to the formatter in the order it was parsed.
	/// </summary>
	public override void Apply(LocaleFormatter formatter)
	{
		Evaluator2[] array = segments;
		for (int i = 0; i < array.Length; i++)
		{
			Evaluator2 segment = array[i];
			segment.WriteCell(formatter);
		}
	}
}
