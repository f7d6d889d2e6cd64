/*
 * Parses a path specification string into path segments and a flat array of coordinate points.
 * Tokenize walks the characters with a small state machine over one shared buffer: letter runs
 * become segment commands through StartSegment, and number runs become values through AddValue.
 * Each segment's repeat count is set from how many values followed it, once the next segment
 * starts. Values from all segments go into one list, which the constructor then pairs into points.
 */
using System;
using System.Collections;
using System.Text;
using WelriTec;

internal class SpecFormatter
{
	/// <summary>
	/// Tokenizer state: Letter while reading a command, Symbol while reading a number, Digit after
	/// an '@', Empty right after a comma.
	/// </summary>
	private enum CharClass
	{
		Empty = 0,
		Letter = 1,
		Digit = 2,
		Symbol = 3
	}

	private readonly PathSegment[] segments;

	private readonly PathPoint2[] points;

	/// <summary>
	/// Values read for the current segment; StartSegment resets it, so the X/Y parity restarts with
	/// each segment.
	/// </summary>
	private int valueCount;

	private bool isRelative;

	private readonly StringBuilder buffer = new StringBuilder();

	private readonly ArrayList segmentList = new ArrayList();

	private readonly ArrayList valueList = new ArrayList();

	/// <summary>
	/// lastX and lastY hold the last absolute coordinates; only values in non-relative segments
	/// update them.
	/// </summary>
	private int lastX;

	private int lastY;

	internal SpecFormatter(string spec)
	{
		Tokenize(spec);
		segments = new PathSegment[segmentList.Count];
		for (int i = 0; i < segmentList.Count; i++)
		{
			segments[i] = (PathSegment)segmentList[i];
		}
		// Integer division drops a trailing unpaired value; because valueList spans all segments,
		// a pair can straddle two segments.
		points = new PathPoint2[valueList.Count / 2];
		for (int j = 0; j < valueList.Count / 2; j++)
		{
			points[j] = new PathPoint2((TitledValue)valueList[2 * j], (TitledValue)valueList[2 * j + 1]);
		}
	}

	private void Tokenize(string spec)
	{
		CharClass state = CharClass.Letter;
		for (int i = 0; i < spec.Length; i++)
		{
			char c = spec[i];
			if (char.IsDigit(c) || c == '-')
			{
				switch (state)
				{
				case CharClass.Empty:
					state = CharClass.Symbol;
					break;
				case CharClass.Letter:
					StartSegment();
					state = CharClass.Symbol;
					break;
				}
				buffer.Append(c);
			}
			else if (char.IsLower(c) || char.IsUpper(c))
			{
				switch (state)
				{
				case CharClass.Empty:
				case CharClass.Digit:
				case CharClass.Symbol:
					AddValue();
					break;
				case CharClass.Letter:
					// If the letters buffered so far already name a command, they are closed as a
					// segment before this letter starts a new one.
					if (IsCommand(buffer.ToString().ToLower()))
					{
						StartSegment();
					}
					break;
				}
				state = CharClass.Letter;
				buffer.Append(c);
			}
			else if (c == ',')
			{
				// A comma right after a command ends that command; the value then added is empty,
				// so ParseOffset returns a default TitledValue.
				if (state == CharClass.Letter)
				{
					StartSegment();
				}
				AddValue();
				state = CharClass.Empty;
			}
			else if (c == '@')
			{
				switch (state)
				{
				case CharClass.Letter:
					StartSegment();
					break;
				case CharClass.Digit:
				case CharClass.Symbol:
					AddValue();
					break;
				}
				state = CharClass.Digit;
				buffer.Append(c);
			}
		}
		Finish(state);
	}

	private void Finish(CharClass state)
	{
		switch (state)
		{
		case CharClass.Digit:
		case CharClass.Symbol:
			AddValue();
			// The 'e' left in the buffer becomes the command of a final segment, and that
			// StartSegment call also fixes the repeat count of the segment before it.
			buffer.Append('e');
			break;
		}
		StartSegment();
	}

	private void StartSegment()
	{
		if (segmentList.Count > 0)
		{
			PathSegment last = (PathSegment)segmentList[segmentList.Count - 1];
			// A segment's repeat count is only known once the next one begins, so the previous
			// entry is replaced here.
			segmentList[segmentList.Count - 1] = new PathSegment(last.PathType, GetRepeatCount(last, valueCount / 2));
		}
		string str = buffer.ToString().ToLower();
		buffer.Length = 0;
		PathSegment item = new PathSegment(GetSegmentType(str), 0);
		segmentList.Add(item);
		isRelative = IsRelativeCommand(str);
		valueCount = 0;
	}

	private static int GetRepeatCount(PathSegment segment, int pointCount)
	{
		if (segment.PathType == PathSegmentType.Close)
		{
			return 1;
		}
		// For example, 6 values give pointCount 3; if this returns 3, the count is 1. A
		// non-positive result gives 0 and avoids dividing by zero.
		int pointsPerCommand = segment.GetPointsPerSegment();
		if (pointsPerCommand > 0)
		{
			return pointCount / pointsPerCommand;
		}
		return 0;
	}

	private static bool IsCommand(string command)
	{
		return GetSegmentType(command) != PathSegmentType.None;
	}

	private static PathSegmentType GetSegmentType(string command)
	{
		if (command != null)
		{
			if (command == "TOC")
			{
				return PathSegmentType.MoveTo;
			}
			if (command == "th")
			{
				return PathSegmentType.LineTo;
			}
			if (command == "fld")
			{
				return PathSegmentType.CurveTo;
			}
		}
		return ShapeEnumConverter.ParsePathType(command);
	}

	private static bool IsRelativeCommand(string command)
	{
		if (command == null)
		{
			return false;
		}
		return command == "TOC" || command == "fld" || command == BookmarkStart.b("", 4);
	}

	private void AddValue()
	{
		string s = buffer.ToString();
		buffer.Length = 0;
		TitledValue value = ParseOffset(s);
		bool isY = Utilities.IsOddNumber(valueCount);
		// Relative values are offset from the last absolute coordinate, not the previous relative
		// one: after absolute 10,20, the relative pairs 5,5 and 1,1 give 15,25 and 11,21.
		if (isRelative)
		{
			if (isY)
			{
				value = new TitledValue(value.GetLevel() + lastY);
			}
			else
			{
				value = new TitledValue(value.GetLevel() + lastX);
			}
		}
		else if (isY)
		{
			lastY = value.GetLevel();
		}
		else
		{
			lastX = value.GetLevel();
		}
		valueList.Add(value);
		valueCount++;
	}

	internal static TitledValue ParseOffset(string text)
	{
		if (!Utilities.IsNonEmptyString(text))
		{
			return new TitledValue();
		}
		bool isReference = false;
		// A leading marker flags the value as a reference; the '@' characters are trimmed before
		// the number is parsed.
		if (text.StartsWith(BookmarkStart.b("", 13)))
		{
			isReference = true;
			text = text.TrimStart('@');
		}
		return new TitledValue(NumberParser.adfw(text), isReference);
	}

	internal PathSegment[] Tokens
	{
		get
		{
			return segments;
		}
	}

	internal PathPoint2[] Spans
	{
		get
		{
			return points;
		}
	}
}
