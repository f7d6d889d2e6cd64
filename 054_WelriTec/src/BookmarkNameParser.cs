/*
 * Splits a path-like string in one pass into word segments and numeric values, which share one
 * buffer. Letters build a word, digits and '-' build a number, '@' starts a reference number and
 * ',' ends a number; other characters are ignored. Each word's PathSegment count is fixed when the
 * next word is flushed, and numbers may be offset by the last absolute coordinates. The
 * constructor copies the segments into an array and pairs consecutive numbers.
 */
using System.Collections;
using System.Text;

internal class BookmarkNameParser
{
	/// <summary>
	/// These are parser states: Lower means reading a word and is the start state, Digit a number,
	/// Upper an '@' number, None just after a comma.
	/// </summary>
	private enum CharClass
	{
		None = 0,
		Lower = 1,
		Upper = 2,
		Digit = 3
	}

	private readonly PathSegment[] tokens;

	private readonly CoordinatePair[] pairs;

	private int numberCount;

	private bool relativeMode;

	/// <summary>
	/// baseX and baseY hold the last absolute values and are kept across segments.
	/// </summary>
	private int baseX;

	private int baseY;

	private readonly StringBuilder buffer = new StringBuilder();

	private readonly ArrayList segmentList = new ArrayList();

	private readonly ArrayList numberList = new ArrayList();

	internal BookmarkNameParser(string text)
	{
		Parse(text);
		tokens = new PathSegment[segmentList.Count];
		for (int i = 0; i < segmentList.Count; i++)
		{
			tokens[i] = (PathSegment)segmentList[i];
		}
		// Integer division drops an unpaired trailing number, so five numbers give two pairs.
		pairs = new CoordinatePair[numberList.Count / 2];
		for (int i = 0; i < numberList.Count / 2; i++)
		{
			pairs[i] = new CoordinatePair((EdgeStyle)numberList[2 * i], (EdgeStyle)numberList[2 * i + 1]);
		}
	}

	private void Parse(string text)
	{
		CharClass state = CharClass.Lower;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (char.IsDigit(c) || c == '-')
			{
				if (state == CharClass.Lower)
				{
					// Because the start state is Lower, a leading number first flushes an empty
					// word, so the first segment comes from "".
					FlushWord();
				}
				if (state == CharClass.None || state == CharClass.Lower)
				{
					state = CharClass.Digit;
				}
				buffer.Append(c);
			}
			else if (char.IsLower(c) || char.IsUpper(c))
			{
				if (state == CharClass.Lower)
				{
					// A letter ends the word only when the text so far already names a known
					// segment, so run-together commands split at the first recognised prefix.
					if (IsKnownSegment(buffer.ToString().ToLower()))
					{
						FlushWord();
					}
				}
				else
				{
					FlushNumber();
				}
				state = CharClass.Lower;
				buffer.Append(c);
			}
			else if (c == ',')
			{
				if (state == CharClass.Lower)
				{
					FlushWord();
				}
				// This runs even with an empty buffer, for example right after a word, so every
				// comma adds a value.
				FlushNumber();
				state = CharClass.None;
			}
			else if (c == '@')
			{
				if (state == CharClass.Lower)
				{
					FlushWord();
				}
				else if (state == CharClass.Upper || state == CharClass.Digit)
				{
					FlushNumber();
				}
				state = CharClass.Upper;
				buffer.Append(c);
			}
		}
		Finish(state);
	}

	private void Finish(CharClass state)
	{
		if (state == CharClass.Upper || state == CharClass.Digit)
		{
			FlushNumber();
			// A trailing number is closed by a synthetic "e" word so the last real segment still
			// gets its count.
			buffer.Append('e');
		}
		FlushWord();
	}

	private void FlushWord()
	{
		if (segmentList.Count > 0)
		{
			PathSegment last = (PathSegment)segmentList[segmentList.Count - 1];
			// The previous segment is rewritten with its scale, computed from the pairs read since
			// it began (numberCount / 2).
			segmentList[segmentList.Count - 1] = new PathSegment(last.qmz(), ComputeScale(last, numberCount / 2));
		}
		string text = buffer.ToString().ToLower();
		buffer.Length = 0;
		PathSegment segment = new PathSegment(GetSegmentType(text), 0);
		segmentList.Add(segment);
		relativeMode = IsCountedSegment(text);
		numberCount = 0;
	}

	private static int ComputeScale(PathSegment segment, int count)
	{
		if (segment.qmz() == SegmentType.MoveTo)
		{
			// MoveTo always scales to 1. Otherwise pairs are divided by qnd(), so 6 pairs and
			// qnd() 3 give 2, and a non-positive qnd() gives 0.
			return 1;
		}
		int perSegment = segment.qnd();
		if (perSegment > 0)
		{
			return count / perSegment;
		}
		return 0;
	}

	private static bool IsKnownSegment(string text)
	{
		return GetSegmentType(text) != SegmentType.Unknown;
	}

	private static SegmentType GetSegmentType(string text)
	{
		if (text != null)
		{
			if (text == WelriTec.BookmarkStart.b("\u0011\u0006\u001b\u001cFKBEBM\000\u0017\u0002", 12))
			{
				return SegmentType.Close;
			}
			if (text == WelriTec.BookmarkStart.b("\u0011\u0006\u001b\u001cFKBEBM\b\u0011\t\u0018", 12))
			{
				return SegmentType.End;
			}
			if (text == WelriTec.BookmarkStart.b("\u0011\u0006\u001b\u001cFKBEBM\000\u0019\u0018", 12))
			{
				return SegmentType.NoFill;
			}
		}
		return EnumFormatter.aeuu(text);
	}

	private static bool IsCountedSegment(string text)
	{
		if (text == null)
		{
			return false;
		}
		if (text == WelriTec.BookmarkStart.b("\u0011\u0006\u001b\u001cFKBEBM\000", 0))
		{
			return true;
		}
		if (text == WelriTec.BookmarkStart.b("\u0011\u0006\u001b\u001cFKBEBM\020", 0))
		{
			return true;
		}
		if (text == WelriTec.BookmarkStart.b("\u0011\u0006\u001b\u001cFKBEBM\000", 0))
		{
			return true;
		}
		return false;
	}

	private void FlushNumber()
	{
		string text = buffer.ToString();
		buffer.Length = 0;
		EdgeStyle value = ParseValue(text);
		bool odd = StringHelper.nnn((long)numberCount);
		if (relativeMode)
		{
			// Relative values are offset by the stored base, while absolute values replace it.
			// With baseX 10 and nnn false for the count, a relative 5 becomes 15.
			if (odd)
			{
				value = new EdgeStyle(value.GetLevel() + baseY);
			}
			else
			{
				value = new EdgeStyle(value.GetLevel() + baseX);
			}
		}
		else if (odd)
		{
			baseY = value.GetLevel();
		}
		else
		{
			baseX = value.GetLevel();
		}
		numberList.Add(value);
		numberCount++;
	}

	internal static EdgeStyle ParseValue(string text)
	{
		if (!StringHelper.nns(text))
		{
			return new EdgeStyle();
		}
		bool isReference = false;
		if (text.StartsWith(WelriTec.BookmarkStart.b("", 6)))
		{
			// Leading '@' characters are stripped, and the value is flagged as a reference.
			isReference = true;
			text = text.TrimStart('@');
		}
		return new EdgeStyle(ValueConverter2.ParseIntegerStrict(text), isReference);
	}

	internal PathSegment[] Tokens()
	{
		return tokens;
	}

	internal CoordinatePair[] Pairs()
	{
		return pairs;
	}
}
