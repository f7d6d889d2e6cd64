/*
 * Splits a path string into command segments and coordinate pairs using a character-driven state
 * machine. Parse walks the text, and each character either extends the shared buffer or flushes it
 * through AddSegment as a name or AddCoordinate as a number. A segment's repetition count is only
 * set when the next segment is flushed, so Finish always flushes one more segment. The constructor
 * then copies the segments into an array and groups the flat coordinate list into pairs.
 */
using System.Collections;

internal class PathParser
{
    /// <summary>
    /// Used as parser states: Letter while reading a name, Symbol while reading a number, Digit
    /// after '@', and Default after a comma.
    /// </summary>
    private enum CharClass : int
    {
        Default,
        Letter,
        Digit,
        Symbol
    }

    private readonly ScoreCalculator[] segments;

    private readonly AttributePair[] segmentPairs;

    private readonly System.Text.StringBuilder buffer = new System.Text.StringBuilder();

    private readonly ArrayList segmentList = new ArrayList();

    private readonly ArrayList coordinateList = new ArrayList();

    /// <summary>
    /// Counts the coordinates added since the current segment began. Its parity picks the first or
    /// second value of a pair, and half of it is the pair count.
    /// </summary>
    private int coordinateCount;

    private bool isRelative;

    /// <summary>
    /// Holds the last values read while not relative. They persist across segments and are added to
    /// later relative values.
    /// </summary>
    private int startOffset;

    private int endOffset;

    internal PathParser(string text)
    {
        Parse(text);
        segments = new ScoreCalculator[segmentList.Count];
        int num = 0;
        while (num < segmentList.Count)
        {
            segments[num] = (ScoreCalculator)segmentList[num];
            num++;
        }
        // Integer halving drops an unpaired last coordinate, so five coordinates give two pairs.
        segmentPairs = new AttributePair[coordinateList.Count / 2];
        int num2 = 0;
        while (num2 < coordinateList.Count / 2)
        {
            segmentPairs[num2] = new AttributePair((CoordinateValue)coordinateList[2 * num2], (CoordinateValue)coordinateList[2 * num2 + 1]);
            num2++;
        }
    }

    private void Parse(string text)
    {
        CharClass state = CharClass.Letter;
        int index = 0;
        while (index < text.Length)
        {
            char c = text[index];
            // In the starting Letter state, a leading digit first flushes a segment from the empty
            // buffer.
            if (char.IsDigit(c) || c == '-')
            {
                switch (state)
                {
                    case CharClass.Default:
                        state = CharClass.Symbol;
                        break;
                    case CharClass.Letter:
                        AddSegment();
                        state = CharClass.Symbol;
                        break;
                }
                buffer.Append(c);
            }
            else if (char.IsLower(c) || char.IsUpper(c))
            {
                switch (state)
                {
                    case CharClass.Default:
                        AddCoordinate();
                        break;
                    case CharClass.Letter:
                        // A new letter splits off the letters read so far only when they already
                        // form a known name; otherwise they keep accumulating.
                        if (IsKnownName(buffer.ToString().ToLower()))
                        {
                            AddSegment();
                        }
                        break;
                    case CharClass.Digit:
                    case CharClass.Symbol:
                        AddCoordinate();
                        break;
                }
                state = CharClass.Letter;
                buffer.Append(c);
            }
            else if (c == ',')
            {
                // A comma right after a name flushes the name, and AddCoordinate then reads an
                // empty buffer, which ParseToken turns into a default coordinate. Two commas in a
                // row do the same.
                if (state == CharClass.Letter)
                {
                    AddSegment();
                }
                AddCoordinate();
                state = CharClass.Default;
            }
            else if (c == '@')
            {
                switch (state)
                {
                    case CharClass.Letter:
                        AddSegment();
                        break;
                    case CharClass.Digit:
                    case CharClass.Symbol:
                        AddCoordinate();
                        break;
                }
                state = CharClass.Digit;
                buffer.Append(c);
            }
            // Any other character, such as a space, is skipped without a flush, so it neither ends
            // nor starts a token.
            index++;
        }
        Finish(state);
    }

    private void Finish(CharClass state)
    {
        // A trailing number is flushed and 'e' becomes the final segment's name; otherwise the
        // final segment is built from whatever the buffer holds.
        if (state == CharClass.Digit || state == CharClass.Symbol)
        {
            AddCoordinate();
            buffer.Append('e');
        }
        AddSegment();
    }

    private void AddSegment()
    {
        if (segmentList.Count > 0)
        {
            ScoreCalculator last = (ScoreCalculator)segmentList[segmentList.Count - 1];
            // Sets the count of the segment being closed from the pairs gathered under it, before
            // coordinateCount is reset below.
            segmentList[segmentList.Count - 1] = new ScoreCalculator(last.GetState(), GetCount(last, coordinateCount / 2));
        }
        string text = buffer.ToString().ToLower();
        buffer.Length = 0;
        ScoreCalculator value = new ScoreCalculator(LookupCode(text), 0);
        segmentList.Add(value);
        isRelative = IsRelativeName(text);
        coordinateCount = 0;
    }

    private static int GetCount(ScoreCalculator segment, int pairCount)
    {
        // Close segments count as 1. Others divide the pair count by the state code, so code 3
        // with 7 pairs gives 2, and a code of zero or less gives 0.
        if (segment.GetState() == CharacterCode2.Close)
        {
            return 1;
        }
        int code = segment.GetStateCode();
        if (code > 0)
        {
            return pairCount / code;
        }
        return 0;
    }

    private static bool IsKnownName(string name)
    {
        return LookupCode(name) != CharacterCode2.None;
    }

    private static CharacterCode2 LookupCode(string name)
    {
        if (name != null)
        {
            if (name == WelriTec.BookmarkStart.b("\uecf7㨺⎞ᰙ\ue105", 14))
            {
                return CharacterCode2.LineTo;
            }
            if (name == WelriTec.BookmarkStart.b("\uf303㸅\u208f\u1c38\ue14a", 14))
            {
                return CharacterCode2.CurveTo;
            }
            if (name == WelriTec.BookmarkStart.b("\uecfc㨝⎟ᰜ\ue106ᙞ", 14))
            {
                return CharacterCode2.MoveTo;
            }
        }
        // Names other than the three checked above go to ShapeEnumConverter.ParsePathType, and its
        // result is cast directly to the code.
        return (CharacterCode2)ShapeEnumConverter.ParsePathType(name);
    }

    private static bool IsRelativeName(string name)
    {
        if (name == null)
        {
            return false;
        }
        if (name == WelriTec.BookmarkStart.b("\uecf9", 4))
        {
            return true;
        }
        if (name == WelriTec.BookmarkStart.b("\uecfd", 4))
        {
            return true;
        }
        if (name == WelriTec.BookmarkStart.b("", 4))
        {
            return true;
        }
        return false;
    }

    private void AddCoordinate()
    {
        string text = buffer.ToString();
        buffer.Length = 0;
        CoordinateValue value = ParseToken(text);
        bool isEnd = SupportUtils.IsOdd(coordinateCount);
        // Relative values are shifted by the stored offsets. After an absolute pair 10,20, a
        // relative pair 5,5 is stored as 15,25, and a second relative pair 1,1 as 11,21, because
        // the offsets are not updated in this branch.
        if (isRelative)
        {
            if (isEnd)
            {
                value = new CoordinateValue(value.GetLevel() + endOffset);
            }
            else
            {
                value = new CoordinateValue(value.GetLevel() + startOffset);
            }
        }
        else if (isEnd)
        {
            endOffset = value.GetLevel();
        }
        else
        {
            startOffset = value.GetLevel();
        }
        coordinateList.Add(value);
        coordinateCount++;
    }

    internal static CoordinateValue ParseToken(string token)
    {
        bool absolute = false;
        if (!SupportUtils.HasText(token))
        {
            return new CoordinateValue();
        }
        // A token with this prefix is flagged absolute and loses its leading '@' characters before
        // ValueConverter.adfc converts the rest.
        if (token.StartsWith(WelriTec.BookmarkStart.b("\uf310\u2f50㻒᱔ᗖ", 13)))
        {
            absolute = true;
            char[] array = new char[1];
            array[0] = '@';
            token = token.TrimStart(array);
        }
        return new CoordinateValue(ValueConverter.adfc(token), absolute);
    }

    internal ScoreCalculator[] Segments()
    {
        return segments;
    }

    internal AttributePair[] SegmentPairs()
    {
        return segmentPairs;
    }
}
