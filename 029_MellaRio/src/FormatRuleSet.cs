/*
 * Parses the text of a spreadsheet cell into a date/time value in one left-to-right pass over its
 * characters. While it parses, it also builds a number-format string that describes how the text
 * was written. Parse gathers up to three numeric or month-name components per segment in the
 * values, starts and ends arrays. The scanner recognises unit markers, month names and AM/PM
 * designators, and a segment closes at a space, a marker, a designator, a fraction point or the
 * end of the text. ResolveDate and ResolveTime then decide which component is which, and their
 * Append helpers write format tokens in text order along with the literal gaps between components.
 * The year to second fields first hold a slot index (-1 when unknown) and are overwritten with
 * real values once a segment resolves, so every helper that reads values[month] or values[year]
 * must run before that conversion.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Class for parsing strings containing date and time cell values.
/// </summary>
internal class FormatRuleSet : NumberParserBase
{
    #region ========  Fields  ========

    private CultureInfo culture;
    /// <summary>
    /// Supplies the culture's date order, date separator, decimal separator and group separator,
    /// all of which are consulted while parsing and while building the format.
    /// </summary>
    private LocaleFormatInfo formatInfo;
    /// <summary>
    /// Recognises everything that is not a plain digit. Parse treats a positive return from a Match
    /// call as the number of characters matched.
    /// </summary>
    private ITextMeasurer scanner;
    /// <summary>
    /// Provides the optional scanner (Host) and BaseYear, which YearValue adds to years written
    /// with fewer than three digits.
    /// </summary>
    private ExportSettings2 settings;
    /// <summary>
    /// Number of components stored for the current segment. It goes back to 0 whenever a segment
    /// closes, and Parse rejects text that would need a fourth component.
    /// </summary>
    private int componentCount;
    private int startPos;
    private int length;
    /// <summary>
    /// Scan position shared by the main loop and the month-name branch, which moves it forward over
    /// a name and back again when the name is not accepted.
    /// </summary>
    private int pos;
    /// <summary>
    /// Working copy of the text. AppendRange and the Append helpers copy literal gaps out of it, so
    /// it must stay unchanged until the format string is finished.
    /// </summary>
    private char[] chars;
    /// <summary>
    /// A single instance reused by every call: Parse resets it first and fills it at the end, so
    /// GetResult and GetText describe the most recent call.
    /// </summary>
    private Annotation result = new Annotation();
    /// <summary>
    /// Format label built alongside the value. It is cleared at the start of Parse and handed to
    /// result only after a value has been assigned.
    /// </summary>
    private StringBuilder format = new StringBuilder(50);
    /// <summary>
    /// Buffer the scanner fills with an AM/PM designator, so that the designator can be copied into
    /// the format verbatim.
    /// </summary>
    private StringBuilder designator = new StringBuilder(10);

    // Per-component tracking of the parsed value and where its digits live in the text.
    private readonly int[] values = new int[3];
    /// <summary>
    /// starts and ends hold each component's character span as start inclusive and end exclusive.
    /// Their difference is the digit count (4 for 2010), and the gap from one end to the next start
    /// is the literal text copied into the format.
    /// </summary>
    private readonly int[] starts = new int[3];
    private readonly int[] ends = new int[3];
    /// <summary>
    /// These role fields hold the slot (0-2) of the component playing that role, or -1. ResolveDate
    /// and ResolveTime replace the slot with the component's value; millisecond is set directly
    /// from the fraction digits.
    /// </summary>
    private int year = -1;
    private int month = -1;
    private int day = -1;
    private int hour = -1;
    private int minute = -1;
    private int second = -1;
    private int millisecond = -1;
    #endregion

    #region ========  Constructors  ========
    /// <summary>
    /// Takes the scanner from settings.Host when one is set, otherwise builds a DigitScanner for
    /// the same culture and format info. settings is read unconditionally, so it must not be null.
    /// </summary>
    internal FormatRuleSet(CultureInfo culture, LocaleFormatInfo formatInfo, ExportSettings2 settings)
    {
        this.culture = culture;
        this.formatInfo = formatInfo;
        this.settings = settings;
        this.scanner = settings.Host;
        if (scanner == null)
        {
            scanner = new DigitScanner(culture, formatInfo);
        }
    }
    #endregion

    #region ========  Properties  ========
    /// <summary>
    /// Returns the culture given to the constructor.
    /// </summary>
    internal CultureInfo GetCulture()
    {
        return culture;
    }
    #endregion

    #region ========  Methods  ========

    /// <summary>
    /// Returns the value held by result, or null for any rejected text. Digits accumulate into
    /// number, and the first non-digit after a run decides what the run was: a date unit, a time
    /// unit, or a plain component. The later branches then handle the current character in this
    /// order: spaces, standalone date markers, standalone time markers, an AM/PM designator, time
    /// separators and fractions, commas, month names, and any other separator.
    /// </summary>
    public object Parse(string text)
    {
        // Clear the output StringBuilder and clear the parsed value structure
        format.Length = 0;
        result.Reset();

        if (text == null)
            return null;
        if (text == "")
            return null;

        chars = text.ToCharArray();
        // Text with a leading space is rejected outright.
        if (chars[0] == ' ')
            return null;

        startPos = 0;
        length = chars.Length;
        pos = 0;
        componentCount = 0;

        // Reset the internal parsing structures to their starting values
        year = -1;
        month = -1;
        day = -1;
        hour = -1;
        minute = -1;
        second = -1;
        millisecond = -1;

        pos = startPos;

        int number = 0;             // The integer value that we are parsing
        int tokenLength = 0;        // How many characters the last token matched
        int numberStart = 0;        // The start of the current digit-run
        int segmentStart = 0;       // The start of the current date or time segment
        bool inTime = false;        // Are we collecting time components
        bool hasSeparator = false;  // Has a separator been seen within the current segment
        bool dateDone = false;      // Has the date part been completed
        bool timeDone = false;      // Has the time part been completed
        int meridiem = 0;           // 1 - AM, 2 - PM
        int unit = 0;               // Unit given by a marker following a number

        // Every branch that consumes input ends with continue. Storing a plain component is the
        // exception: it falls through, so the character that ended the digit run is still handled
        // by the branches below.
        while (pos < length)
        {
            char ch = chars[pos];

            // Accumulate digits
            if (ch >= '0' && ch <= '9')
            {
                // Digits are refused once both a date and a time are complete, or when the segment
                // already holds three components.
                if (dateDone && timeDone)
                    return null;
                if (componentCount > 2)
                    return null;
                // pos - numberStart counts the digits already taken. A non-first component may
                // have at most two digits in a time, or in a date whose year was placed earlier in
                // this segment, and at most four otherwise. For example, in a time segment a third
                // digit after 34 is refused.
                if (componentCount > 0
                    && pos - numberStart > (inTime || (year > -1 && year < componentCount) ? 1 : 3))
                    return null;
                // A standalone month marker reserves this slot for a month name, so digits cannot
                // fill it.
                if (!dateDone && month == componentCount)
                    return null;

                // Builds the value one digit at a time: 2010 is read as 2, 20, 201, 2010.
                number = number * 10 + (ch - '0');
                // After the first component of a time, values above 60 are refused; in a date,
                // values above 9999 are refused.
                if (inTime ? (componentCount > 0 && number > 60) : number > 9999)
                    return null;

                pos++;
                continue;
            }

            // Digits before pos mean a digit run has just ended on a non-digit, so its role is
            // decided here.
            if (numberStart < pos)
            {
                if (!dateDone)
                {
                    // Date unit markers following a number
                    unit = 0;
                    // The first three matchers map to year, month and day through the switch
                    // below. MatchSignedSpan is tried last, and its unit is inferred from the
                    // number.
                    tokenLength = scanner.MatchKanjiToken(chars, pos);
                    if (tokenLength > 0)
                    {
                        unit = 1;
                    }
                    else
                    {
                        tokenLength = scanner.MatchKanjiTokenB(chars, pos);
                        if (tokenLength > 0)
                        {
                            unit = 2;
                        }
                        else
                        {
                            tokenLength = scanner.MatchKanjiTokenC(chars, pos);
                            if (tokenLength > 0)
                            {
                                unit = 3;
                            }
                            else
                            {
                                tokenLength = scanner.MatchSignedSpan(chars, pos);
                                if (tokenLength > 0)
                                {
                                    // A value above 100 needs at least four digits and is the
                                    // year, and 32 to 100 is also a year. 13 to 31 is a day only
                                    // when a year was already placed in this segment, and 12 or
                                    // less is a month only when both year and day were. Otherwise
                                    // unit stays 0 and the number is stored without a role. For
                                    // example, 150 is refused and 2010 becomes the year.
                                    if (number > 100)
                                    {
                                        if (pos - numberStart < 4)
                                            return null;
                                        unit = 1;
                                    }
                                    else if (number > 31)
                                    {
                                        unit = 1;
                                    }
                                    else if (number > 12)
                                    {
                                        if (year > -1 && year < componentCount)
                                            unit = 3;
                                    }
                                    else if (year > -1 && year < componentCount && day > -1 && day < componentCount)
                                    {
                                        unit = 2;
                                    }
                                }
                            }
                        }
                    }

                    if (tokenLength > 0)
                    {
                        // A date unit while a time is being collected closes that time first. At
                        // least two time components must already be stored, and the text between
                        // the last of them and this number is copied into the format.
                        if (inTime)
                        {
                            if (componentCount <= 1)
                                return null;
                            if (hasSeparator)
                                ResolveTimeSegment(segmentStart, numberStart);
                            else
                                ResolveTime(true);
                            // ResolveTime and the segment resolver report failure by setting
                            // minute to -1, which is why minute is checked after each of them.
                            if (minute < 0)
                                return null;

                            AppendRange(ends[componentCount - 1], numberStart, false);
                            inTime = false;
                            timeDone = true;
                            componentCount = 0;
                            segmentStart = numberStart;
                            hasSeparator = false;
                        }

                        // A role reserved for this same slot, by a standalone marker before the
                        // number, is accepted. A role already held by another slot rejects the
                        // text.
                        switch (unit)
                        {
                            case 1:
                                if (year >= 0)
                                {
                                    if (year != componentCount)
                                        return null;
                                }
                                else
                                    year = componentCount;
                                break;
                            case 2:
                                if (month >= 0)
                                {
                                    if (month != componentCount)
                                        return null;
                                }
                                else
                                    month = componentCount;
                                break;
                            case 3:
                                if (day >= 0)
                                {
                                    if (day != componentCount)
                                        return null;
                                }
                                else
                                    day = componentCount;
                                break;
                        }

                        // Stores the number with its digit span, then steps over the marker so the
                        // next digit run starts after it.
                        values[componentCount] = number;
                        starts[componentCount] = numberStart;
                        ends[componentCount] = pos;
                        componentCount++;
                        pos += tokenLength;
                        numberStart = pos;
                        number = 0;
                        continue;
                    }
                }

                if (!timeDone)
                {
                    // Time unit markers following a number
                    unit = 0;
                    // The first three matchers map to hour, minute and second. MatchTimeSpan is
                    // tried last and leaves unit 0, so the number is stored without a role.
                    tokenLength = scanner.MatchKanjiTokenD(chars, pos);
                    if (tokenLength > 0)
                    {
                        unit = 4;
                    }
                    else
                    {
                        tokenLength = scanner.MatchKanjiTokenE(chars, pos);
                        if (tokenLength > 0)
                        {
                            unit = 5;
                        }
                        else
                        {
                            tokenLength = scanner.MatchKanjiTokenF(chars, pos);
                            if (tokenLength > 0)
                                unit = 6;
                            else
                                tokenLength = scanner.MatchTimeSpan(chars, pos);
                        }
                    }

                    if (tokenLength > 0)
                    {
                        // A time number of three or more digits that begins with 0, such as 012,
                        // is refused.
                        if (pos - numberStart > 2 && chars[numberStart] == '0')
                            return null;

                        // The first time unit ends any date still being collected. Two or more
                        // pending components are resolved as a date and must yield a month, while
                        // a single pending number cannot form a date and rejects the text.
                        if (!inTime)
                        {
                            if (componentCount > 1)
                            {
                                if (dateDone)
                                    return null;
                                if (hasSeparator)
                                    ResolveDateSegment(segmentStart, numberStart);
                                else
                                    ResolveDate();
                                if (month < 0)
                                    return null;

                                AppendRange(ends[componentCount - 1], numberStart, false);
                                dateDone = true;
                                componentCount = 0;
                                segmentStart = numberStart;
                                hasSeparator = false;
                            }
                            else if (componentCount > 0)
                            {
                                return null;
                            }
                            inTime = true;
                        }

                        switch (unit)
                        {
                            case 4:
                                if (hour >= 0)
                                {
                                    if (hour != componentCount)
                                        return null;
                                }
                                else
                                    hour = componentCount;
                                break;
                            case 5:
                                if (minute >= 0)
                                {
                                    if (minute != componentCount)
                                        return null;
                                }
                                else
                                    minute = componentCount;
                                break;
                            case 6:
                                if (second >= 0)
                                {
                                    if (second != componentCount)
                                        return null;
                                }
                                else
                                    second = componentCount;
                                break;
                        }

                        values[componentCount] = number;
                        starts[componentCount] = numberStart;
                        ends[componentCount] = pos;
                        componentCount++;
                        pos += tokenLength;
                        numberStart = pos;
                        number = 0;
                        continue;
                    }
                }

                // No unit followed the digits, so the run becomes a plain component. There is no
                // continue here, because the character that ended the run is still handled below.
                if (componentCount > 2 || (dateDone && timeDone))
                    return null;

                values[componentCount] = number;
                starts[componentCount] = numberStart;
                ends[componentCount] = pos;
                componentCount++;
            }

            if (ch == ' ')
            {
                // Collapses a run of spaces, then uses the number of pending components to decide
                // whether the space ends the current segment.
                int spaceStart = pos;
                pos++;
                while (pos < length && chars[pos] == ' ')
                    pos++;

                bool closeSegment = false;
                switch (componentCount)
                {
                    // With nothing pending, the spaces are copied into the format as literal text.
                    case 0:
                        AppendRange(spaceStart, pos, !inTime);
                        break;
                    // spaceStart > numberStart means the space directly follows a digit run. One
                    // component followed by a space and another number, as in 5 6, is refused.
                    // With two components the same pattern closes the segment, and three
                    // components always close it.
                    case 1:
                        if (spaceStart > numberStart && pos < length && chars[pos] >= '0' && chars[pos] <= '9')
                            return null;
                        break;
                    case 2:
                        if (spaceStart > numberStart && pos < length && chars[pos] >= '0' && chars[pos] <= '9')
                            closeSegment = true;
                        break;
                    case 3:
                        closeSegment = true;
                        break;
                }

                // A segment that contained a separator is passed to the segment resolvers.
                // Otherwise the pending components are resolved as a time if the segment is being
                // collected as one, and as a date if not.
                if (closeSegment)
                {
                    if (hasSeparator)
                    {
                        if (!inTime)
                        {
                            // With the date already done, this segment can only be a time; if the
                            // time is done as well, the text is refused.
                            if (dateDone)
                            {
                                if (timeDone)
                                    return null;
                                inTime = true;
                            }
                            else
                            {
                                // The segment may still be read as a time only if no time has been
                                // completed and no year, month or day role was assigned in it.
                                inTime = !timeDone && month < 0 && day < 0 && year < 0;
                                ResolveDateSegment(segmentStart, pos);
                                if (month >= 0)
                                {
                                    dateDone = true;
                                    inTime = false;
                                }
                                else if (!inTime)
                                {
                                    return null;
                                }
                            }
                        }
                        if (inTime)
                        {
                            ResolveTimeSegment(segmentStart, pos);
                            if (minute < 0)
                                return null;
                            inTime = false;
                            timeDone = true;
                        }
                    }
                    else if (inTime)
                    {
                        ResolveTime(true);
                        if (minute < 0)
                            return null;
                        inTime = false;
                        timeDone = true;
                    }
                    else
                    {
                        ResolveDate();
                        if (month < 0)
                            return null;
                        dateDone = true;
                    }

                    // Copies the text after the last component into the format, and the next
                    // segment's components restart at slot 0.
                    AppendRange(ends[componentCount - 1], pos, false);
                    componentCount = 0;
                    segmentStart = pos;
                    hasSeparator = false;
                }

                numberStart = pos;
                number = 0;
                continue;
            }

            if (!dateDone)
            {
                // Date markers standing on their own
                tokenLength = scanner.MatchEmptyToken(chars, pos);
                // A date marker that does not directly follow digits reserves a role. While a date
                // is being collected it points at the next slot; while a time is being collected
                // it points at slot 0 of the segment that starts once the time is closed below.
                // Each role can be reserved only once.
                if (tokenLength > 0)
                {
                    if (year > -1)
                        return null;
                    year = inTime ? 0 : componentCount;
                }
                else
                {
                    tokenLength = scanner.MatchEmptyTokenB(chars, pos);
                    if (tokenLength > 0)
                    {
                        if (month > -1)
                            return null;
                        month = inTime ? 0 : componentCount;
                    }
                    else
                    {
                        tokenLength = scanner.MatchEmptyTokenC(chars, pos);
                        if (tokenLength > 0)
                        {
                            if (day > -1)
                                return null;
                            day = inTime ? 0 : componentCount;
                        }
                    }
                }

                if (tokenLength > 0)
                {
                    // Closing the time in progress. The copied literal runs up to pos +
                    // tokenLength, so it includes the marker itself.
                    if (inTime)
                    {
                        if (componentCount <= 1)
                            return null;
                        if (hasSeparator)
                            ResolveTimeSegment(segmentStart, pos);
                        else
                            ResolveTime(true);
                        if (minute < 0)
                            return null;

                        AppendRange(ends[componentCount - 1], pos + tokenLength, false);
                        inTime = false;
                        timeDone = true;
                        componentCount = 0;
                        segmentStart = pos;
                        hasSeparator = false;
                    }

                    pos += tokenLength;
                    numberStart = pos;
                    number = 0;
                    continue;
                }
            }

            if (!timeDone)
            {
                // Time markers standing on their own
                tokenLength = scanner.MatchEmptyTokenD(chars, pos);
                // A standalone hour or minute marker reserves the next slot if a time is already
                // being collected, and slot 0 of the time about to begin otherwise.
                if (tokenLength > 0)
                {
                    if (hour > -1)
                        return null;
                    hour = inTime ? componentCount : 0;
                }
                else
                {
                    tokenLength = scanner.MatchEmptyTokenE(chars, pos);
                    if (tokenLength > 0)
                    {
                        if (minute > -1)
                            return null;
                        minute = inTime ? componentCount : 0;
                    }
                    else
                    {
                        tokenLength = scanner.MatchEmptyTokenF(chars, pos);
                        if (tokenLength > 0)
                        {
                            if (second > -1)
                                return null;
                            second = inTime ? 0 : componentCount;
                        }
                    }
                }

                if (tokenLength > 0)
                {
                    // Starting a time from a standalone marker: pending date components are
                    // resolved first and a single pending number is refused. If nothing is
                    // pending, the marker text itself goes into the format.
                    if (!inTime)
                    {
                        if (componentCount > 1)
                        {
                            if (hasSeparator)
                                ResolveDateSegment(segmentStart, pos);
                            else
                                ResolveDate();
                            if (month < 0)
                                return null;

                            AppendRange(ends[componentCount - 1], pos + tokenLength, false);
                            dateDone = true;
                            componentCount = 0;
                            segmentStart = pos;
                            hasSeparator = false;
                        }
                        else if (componentCount > 0)
                        {
                            return null;
                        }
                        else
                        {
                            AppendRange(pos, pos + tokenLength, false);
                        }
                        inTime = true;
                    }

                    pos += tokenLength;
                    numberStart = pos;
                    number = 0;
                    continue;
                }
            }

            // Only one designator is matched per text; once meridiem is set, later text skips this
            // branch.
            if (meridiem == 0)
            {
                // AM / PM designators
                designator.Length = 0;
                // The designator text placed in the buffer by the scanner is appended to the
                // format once the designator is accepted. meridiem records which of the two
                // matchers succeeded.
                tokenLength = scanner.AppendMeridiemLower(chars, pos, designator);
                if (tokenLength > 0)
                {
                    meridiem = 1;
                }
                else
                {
                    tokenLength = scanner.AppendMeridiemUpper(chars, pos, designator);
                    if (tokenLength > 0)
                        meridiem = 2;
                }

                if (tokenLength > 0)
                {
                    // A designator closes the pending segment the same way a space does, and a
                    // single pending number before it is refused.
                    if (componentCount > 1)
                    {
                        if (hasSeparator)
                        {
                            if (!dateDone && !inTime)
                            {
                                inTime = !timeDone && month < 0 && day < 0 && year < 0;
                                ResolveDateSegment(segmentStart, pos);
                                if (month >= 0)
                                {
                                    dateDone = true;
                                    inTime = false;
                                }
                                else if (!inTime)
                                {
                                    return null;
                                }
                            }
                            if (inTime)
                            {
                                ResolveTimeSegment(segmentStart, pos);
                                if (minute < 0)
                                    return null;
                                inTime = false;
                                timeDone = true;
                            }
                        }
                        else if (inTime)
                        {
                            ResolveTime(true);
                            if (minute < 0)
                                return null;
                            inTime = false;
                            timeDone = true;
                        }
                        else
                        {
                            ResolveDate();
                            if (month < 0)
                                return null;
                            dateDone = true;
                        }

                        AppendRange(ends[componentCount - 1], pos, false);
                        componentCount = 0;
                        // The next segment starts after the designator, not at it.
                        segmentStart = pos + tokenLength;
                        hasSeparator = false;
                    }
                    else if (componentCount > 0)
                    {
                        return null;
                    }

                    format.Append(designator);
                    pos += tokenLength;
                    numberStart = pos;
                    number = 0;
                    continue;
                }
            }

            if (inTime)
            {
                // A period or the culture's decimal separator starts a fraction of a second when
                // at least two time components are stored. The digits must run right up to it and
                // be at most 60. A two-component time without markers is read here as minutes and
                // seconds.
                if (ch == '.' || ch == formatInfo.DecimalSeparator())
                {
                    // Fraction of a second
                    if (componentCount < 2)
                        return null;
                    if (pos == numberStart)
                        return null;
                    if (number > 60)
                        return null;

                    if (hasSeparator)
                        ResolveTimeSegment(segmentStart, pos);
                    else
                        ResolveTime(false);
                    if (minute < 0)
                        return null;

                    inTime = false;
                    timeDone = true;
                    format.Append('.');
                    componentCount = 0;
                    pos++;
                    numberStart = pos;
                    number = 0;

                    // Reads at most three fraction digits.
                    while (pos < Math.Min(length, numberStart + 3))
                    {
                        ch = chars[pos];
                        if (ch < '0' || ch > '9')
                            break;
                        number = number * 10 + (ch - '0');
                        pos++;
                    }

                    // Scales the digits to milliseconds: 5 becomes 500, 25 becomes 250, and 125
                    // stays 125. The format gains the period, then 0 for a single digit or the
                    // looked-up string for two or three.
                    if (pos > numberStart)
                    {
                        switch (pos - numberStart)
                        {
                            case 1:
                                number *= 100;
                                format.Append('0');
                                break;
                            case 2:
                                number *= 10;
                                format.Append(RecordTableEnumerator.GetString("", 3));
                                break;
                            case 3:
                                format.Append(RecordTableEnumerator.GetString("", 3));
                                break;
                        }
                        millisecond = number;
                        number = 0;
                        numberStart = pos;
                    }

                    segmentStart = pos;
                    hasSeparator = false;
                    continue;
                }

                // Any other character inside a time is a separator: it is skipped and the segment
                // is marked as separated.
                hasSeparator = true;
                pos++;
                numberStart = pos;
                number = 0;
                continue;
            }

            // Outside a time, once the date is complete, no branch below can use the character, so
            // the text is rejected.
            if (dateDone)
                return null;

            if (ch == ',' || ch == formatInfo.GroupSeparator())
            {
                // Comma between the date components, e.g. "March 5, 2010"
                if (componentCount == 2)
                {
                    if (month < 0)
                        return null;
                    if (month >= componentCount)
                        return null;
                    if (ends[month] - starts[month] < 3)
                        return null;
                    day = 1 - month;
                }
                else if (componentCount == 1)
                {
                    if (month >= 0)
                    {
                        if (month != 0)
                            return null;
                    }
                    else
                    {
                        day = 0;
                        month = 1;
                    }
                }
                else
                {
                    return null;
                }

                // starts[componentCount] is set at the comma as a sentinel, so the loop checks
                // every gap up to it, including the last one. Only spaces may separate the
                // components.
                starts[componentCount] = pos;
                for (int index = 0; index < componentCount; index++)
                {
                    for (int gap = ends[index]; gap < starts[index + 1]; gap++)
                    {
                        if (chars[gap] != ' ')
                            return null;
                    }
                }

                // The chosen day must lie between 1 and 31.
                if (day > -1 && day < componentCount && (values[day] < 1 || values[day] > 31))
                    return null;

                pos++;
                numberStart = pos;
                number = 0;
                continue;
            }

            // Month names are tried while fewer than three components are stored and the month
            // role is either free or reserved for this slot.
            if (componentCount < 3 && (month < 0 || month == componentCount))
            {
                // Month names
                tokenLength = scanner.MatchDatePattern(chars, pos);
                if (tokenLength != 0)
                {
                    // MatchDatePattern packs its result, with the month number in the top four
                    // bits and the match length in the low 28. The unsigned shift avoids sign
                    // extension. For example, (3 << 28) | 5 gives month 3 and length 5.
                    values[componentCount] = (int)((uint)tokenLength >> 28);
                    starts[componentCount] = pos;
                    tokenLength &= 0x0FFFFFFF;
                    pos += tokenLength;
                    ends[componentCount] = pos;

                    // Skips trailing spaces. If something other than a separator follows them, pos
                    // steps back onto the last space, which IsSeparator accepts.
                    if (pos < length && chars[pos] == ' ')
                    {
                        do
                        {
                            pos++;
                        }
                        while (pos < length && chars[pos] == ' ');

                        if (pos < length && !IsSeparator(chars[pos]))
                            pos--;
                    }

                    // The name counts only when it ends the text or is followed by a separator or
                    // a space. The slot then becomes the month, and everything up to the next
                    // space is skipped.
                    if (pos == length || (pos < length && IsSeparator(chars[pos])))
                    {
                        month = componentCount;
                        componentCount++;
                        while (pos < length && chars[pos] != ' ')
                            pos++;
                        numberStart = pos;
                        number = 0;
                        continue;
                    }

                    pos -= tokenLength;
                }

                // If the slot was reserved for a month but no name matched, the text is refused.
                if (month == componentCount)
                    return null;
            }

            // The first separator marks the segment as separated. Further separators are allowed
            // only within 20 characters after the end of the last component, or after the start of
            // the text when none is stored.
            if (!hasSeparator)
            {
                hasSeparator = true;
            }
            else if (pos - (componentCount > 0 ? ends[componentCount - 1] : startPos) > 20)
            {
                return null;
            }

            pos++;
            numberStart = pos;
            number = 0;
        }

        // Close the last segment
        if (componentCount > 0)
        {
            if (dateDone && timeDone)
                return null;

            // Digits still pending at the end become the last component.
            if (pos > numberStart)
            {
                values[componentCount] = number;
                starts[componentCount] = numberStart;
                ends[componentCount] = pos;
                componentCount++;
            }

            // A final segment needs at least two components.
            if (componentCount < 2)
                return null;

            if (hasSeparator)
            {
                if (!dateDone && !inTime)
                {
                    inTime = !timeDone && month < 0 && day < 0 && year < 0;
                    ResolveDateSegment(segmentStart, pos);
                    if (month >= 0)
                    {
                        dateDone = true;
                        inTime = false;
                    }
                    else if (!inTime)
                    {
                        return null;
                    }
                }
                if (inTime)
                {
                    ResolveTimeSegment(segmentStart, pos);
                    if (minute < 0)
                        return null;
                    inTime = false;
                    timeDone = true;
                }
            }
            else if (inTime)
            {
                ResolveTime(true);
                if (minute < 0)
                    return null;
                inTime = false;
                timeDone = true;
            }
            else
            {
                if (dateDone)
                    return null;

                // Without a known year, a comma or group separator trailing the last component
                // rejects the text.
                if (year < 0)
                {
                    for (int index = ends[componentCount - 1]; index < pos; index++)
                    {
                        if (chars[index] == ',' || chars[index] == formatInfo.GroupSeparator())
                            return null;
                    }
                }

                ResolveDate();
                if (month < 0)
                    return null;
                dateDone = true;
            }

            AppendRange(ends[componentCount - 1], pos, false);
        }
        else if (pos > numberStart)
        {
            return null;
        }

        // Apply AM / PM
        if (meridiem > 0)
        {
            // A designator needs both an hour and a minute, and the hour must be 12 or less. The
            // first designator turns 12 into 0, and the second adds 12 to hours below 12, so 3
            // becomes 15 and 12 stays 12.
            if (minute < 0 || hour < 0 || hour > 12)
                return null;

            if (meridiem == 1)
            {
                if (hour == 12)
                    hour = 0;
            }
            else if (hour < 12)
            {
                hour += 12;
            }
        }

        // With a resolved date, year, month and day now hold values: day is at least 1 and year
        // comes from YearValue. Any missing time part becomes 0.
        if (month >= 0)
        {
            // Hours above 23 are added to midnight so they roll into the following day. For
            // example, hour 25 and minute 30 on 5 March give 6 March 01:30.
            if (hour > 23)
            {
                DateTime dateTime = new DateTime(year, month, day > -1 ? day : 1, 0,
                    minute > -1 ? minute : 0, second > -1 ? second : 0, millisecond > -1 ? millisecond : 0);
                result.Assign(ValueKind8.DateTime, dateTime.AddHours(hour));
            }
            else
            {
                result.Assign(ValueKind8.DateTime, new DateTime(year, month, day > -1 ? day : 1,
                    hour > -1 ? hour : 0, minute > -1 ? minute : 0, second > -1 ? second : 0,
                    millisecond > -1 ? millisecond : 0));
            }
        }
        else
        {
            // Without a date the result is a time of day and needs a minute. It is passed to
            // SerialDateConverter as a fraction of a day. For example, 6:30:15 gives 6 + 30/60 +
            // 15/3600 = 6.50417 hours, and dividing by 24 gives about 0.27101. Milliseconds are
            // divided by 3.6e6 to turn them into hours.
            if (minute < 0)
                return null;

            double serial = 0d;
            if (hour > -1)
                serial = hour;
            serial += minute / 60d;
            if (second > -1)
                serial += second / 3600d;
            if (millisecond > -1)
                serial += millisecond / 3.6e+06;
            result.Assign(ValueKind8.DateTime, SerialDateConverter.ToDateTime(serial / 24d, false));
        }

        result.SetLabel(format.ToString());
        return result.GetValue();
    }

    /// <summary>
    /// Returns the shared result object, which the next Parse call overwrites.
    /// </summary>
    internal Annotation GetResult()
    {
        return result;
    }

    /// <summary>
    /// Returns the format label stored by the most recent Parse.
    /// </summary>
    public string GetText()
    {
        return result.GetLabel();
    }
    #endregion

    #region ========  Support Methods  ========

    // Copies the literal text between two components into the format string.
    private void AppendRange(int from, int to, bool dateContext)
    {
        if (from == to)
            return;

        // If the format already ends with a closing quote, that quote is removed so the new
        // literal continues the same quoted run. For example, a format ending in "ab" followed by
        // the text cd becomes "abcd".
        bool quoted = format.Length > 0 && format[format.Length - 1] == '"';
        if (quoted)
            format.Length = format.Length - 1;

        while (from < to)
        {
            char ch = chars[from];
            // Spaces, commas, hyphens, periods and colons are copied unquoted and end any open
            // quoted run. Other characters are wrapped in double quotes, so the text x y becomes
            // "x" "y".
            if (ch == ' ' || ch == ',' || ch == '-' || ch == '.' || ch == ':')
            {
                if (quoted)
                {
                    format.Append('"');
                    quoted = false;
                }
            }
            else if (ch == '/')
            {
                // A slash is copied plainly outside a date, or when it is the culture's date
                // separator. Otherwise it goes inside the open quoted run, or is escaped with a
                // backslash when no run is open.
                if (!dateContext || chars[from] == formatInfo.DateSeparator())
                {
                    if (quoted)
                    {
                        format.Append('"');
                        quoted = false;
                    }
                }
                else if (!quoted)
                {
                    format.Append('\\');
                }
            }
            else if (!quoted)
            {
                format.Append('"');
                quoted = true;
            }

            format.Append(chars[from]);
            from++;
        }

        if (quoted)
            format.Append('"');
    }

    /// <summary>
    /// Copies the literal text between component index and the next one, and nothing after the last
    /// component. The callers append components in text order so that each gap lands between the
    /// right tokens.
    /// </summary>
    private void AppendSeparatorAfter(int index, bool dateContext)
    {
        if (index < componentCount - 1)
            AppendRange(ends[index], starts[index + 1], dateContext);
    }

    /// <summary>
    /// Decides which stored component is hour, minute and second, checks any markers for
    /// consistency, writes the time format and converts the slots to values. Failure is reported by
    /// setting minute to -1.
    /// </summary>
    private void ResolveTime(bool hourFirst)
    {
        if (componentCount > 2)
        {
            // With three components, an hour marker requires minute and second markers as well. A
            // minute or second marker without an hour marker is refused, and with no markers the
            // order is hour, minute, second.
            if (hour >= 0)
            {
                if (minute < 0 || second < 0)
                {
                    minute = -1;
                    return;
                }
            }
            else
            {
                if (minute > -1 || second > -1)
                {
                    minute = -1;
                    return;
                }
                hour = 0;
                minute = 1;
                second = 2;
            }
        }
        else if (componentCount > 1)
        {
            // With two components, a minute marker must be paired with an hour or second marker,
            // and an hour or second marker without a minute marker is refused.
            if (minute >= 0)
            {
                if (hour < 0 && second < 0)
                {
                    minute = -1;
                    return;
                }
            }
            else
            {
                if (hour >= 0 || second >= 0)
                {
                    minute = -1;
                    return;
                }
                // With no markers, hourFirst chooses between hour:minute and minute:second. The
                // fraction branch of Parse passes false, so two components followed by a fraction
                // are read as minutes and seconds.
                if (hourFirst)
                {
                    hour = 0;
                    minute = 1;
                }
                else
                {
                    minute = 0;
                    second = 1;
                }
            }
        }
        else
        {
            minute = -1;
            return;
        }

        // AppendTimeFormat validates the arrangement and writes the tokens; it also reports
        // failure through minute.
        AppendTimeFormat();
        if (minute < 0)
            return;

        // At most one component may carry the value 60
        int overflow = 0;
        // Slots become values here. Two components equal to 60, as in 10:60:60, are refused, while
        // 10:60 passes.
        minute = values[minute];
        if (minute == 60)
            overflow++;
        if (hour > -1)
        {
            hour = values[hour];
            if (hour == 60)
                overflow++;
        }
        if (second > -1)
        {
            second = values[second];
            if (second == 60)
                overflow++;
        }
        if (overflow > 1)
            minute = -1;
    }

    /// <summary>
    /// Accepts only arrangements in which the roles occupy distinct stored slots, and appends
    /// tokens in text order so that each component's trailing gap is copied in place. The switch is
    /// on the hour slot. Its default case covers both hour at slot 2 and no hour: for example,
    /// minute 0 and second 1 write minute then second, and AppendHour does nothing.
    /// </summary>
    private void AppendTimeFormat()
    {
        switch (hour)
        {
            case 0:
                if (minute == 1)
                {
                    if (second <= -1 || second == 2)
                    {
                        AppendHour();
                        AppendMinute();
                        AppendSecond();
                        return;
                    }
                }
                else if (minute == 2)
                {
                    if (second == 1)
                    {
                        AppendHour();
                        AppendSecond();
                        AppendMinute();
                        return;
                    }
                }
                break;
            case 1:
                if (minute == 0)
                {
                    if (second <= -1 || second == 2)
                    {
                        AppendMinute();
                        AppendHour();
                        AppendSecond();
                        return;
                    }
                }
                else if (minute == 2)
                {
                    if (second == 0)
                    {
                        AppendSecond();
                        AppendHour();
                        AppendMinute();
                        return;
                    }
                }
                break;
            default:
                if (minute == 0)
                {
                    if (second == 1)
                    {
                        AppendMinute();
                        AppendSecond();
                        AppendHour();
                        return;
                    }
                }
                else if (minute == 1)
                {
                    if (second == 0)
                    {
                        AppendSecond();
                        AppendMinute();
                        AppendHour();
                        return;
                    }
                }
                break;
        }

        // Any other combination, such as two roles on the same slot, is refused.
        minute = -1;
    }

    /// <summary>
    /// Hours above 23 and two-digit hours below 10, such as 07, get the looked-up string. Single
    /// digits and hours from 10 to 23 get h.
    /// </summary>
    private void AppendHour()
    {
        if (hour < 0)
            return;

        if (values[hour] > 23)
            format.Append(RecordTableEnumerator.GetString("", 8));
        else if (values[hour] >= 10 || ends[hour] - starts[hour] <= 1)
            format.Append('h');
        else
            format.Append(RecordTableEnumerator.GetString("", 8));

        AppendSeparatorAfter(hour, false);
    }

    /// <summary>
    /// A one-digit minute gets m and a two-digit minute below 10 gets the looked-up string. A
    /// minute of 10 or more also gets m, unless the seconds were written as two digits below 10. So
    /// a minute of 10 followed by seconds 05 uses the looked-up string for both.
    /// </summary>
    private void AppendMinute()
    {
        if (ends[minute] - starts[minute] <= 1)
            format.Append('m');
        else if (values[minute] < 10)
            format.Append(RecordTableEnumerator.GetString("", 17));
        else if (second <= -1 || values[second] >= 10 || ends[second] - starts[second] <= 1)
            format.Append('m');
        else
            format.Append(RecordTableEnumerator.GetString("", 17));

        AppendSeparatorAfter(minute, false);
    }

    /// <summary>
    /// Mirrors AppendMinute, checking the minute's spelling when the seconds value is 10 or more.
    /// </summary>
    private void AppendSecond()
    {
        if (second < 0)
            return;

        if (ends[second] - starts[second] <= 1)
            format.Append('s');
        else if (values[second] < 10)
            format.Append(RecordTableEnumerator.GetString("", 15));
        else if (minute <= -1 || values[minute] >= 10 || ends[minute] - starts[minute] <= 1)
            format.Append('s');
        else
            format.Append(RecordTableEnumerator.GetString("", 15));

        AppendSeparatorAfter(second, false);
    }

    /// <summary>
    /// Assigns year, month and day to the stored components, checks each against its range, writes
    /// the date format in text order and finally turns slots into values. Known year or day slots
    /// are used first, then a known month, and otherwise the culture's date order. Failure leaves
    /// month at -1.
    /// </summary>
    private void ResolveDate()
    {
        if (componentCount < 2)
            return;

        // A number above 31 can only be the year
        if (year < 0)
        {
            for (int index = 0; index < componentCount; index++)
            {
                if (values[index] > 31)
                {
                    year = index;
                    break;
                }
            }
        }

        // A number above 12 next to a known year can only be the day
        if (day < 0 && year > -1)
        {
            for (int index = 0; index < componentCount; index++)
            {
                if (index != year && values[index] > 12)
                {
                    day = index;
                    break;
                }
            }
        }

        if (componentCount == 2)
        {
            // With two components and the year at slot 0, the other component is the month.
            if (year == 0)
            {
                month = 1;
                if (!IsYearValid() || !IsMonthValid())
                {
                    month = -1;
                    return;
                }
                AppendYear();
                AppendMonth();
            }
            else if (year == 1)
            {
                month = 0;
                if (!IsYearValid() || !IsMonthValid())
                {
                    month = -1;
                    return;
                }
                AppendMonth();
                AppendYear();
            }
            else if (month == 0)
            {
                if (!IsMonthValid())
                {
                    month = -1;
                    return;
                }
                day = 1;
                if (IsDayValid())
                {
                    AppendMonth();
                    AppendDay();
                }
                else
                {
                    day = -1;
                    year = 1;
                    if (!IsYearValid())
                    {
                        month = -1;
                        return;
                    }
                    AppendMonth();
                    AppendYear();
                }
            }
            else if (month == 1)
            {
                if (!IsMonthValid())
                {
                    month = -1;
                    return;
                }
                day = 0;
                if (IsDayValid())
                {
                    AppendDay();
                    AppendMonth();
                }
                else
                {
                    day = -1;
                    year = 0;
                    if (!IsYearValid())
                    {
                        month = -1;
                        return;
                    }
                    AppendYear();
                    AppendMonth();
                }
            }
            else if (day == 0)
            {
                month = 1;
                if (!IsMonthValid() || !IsDayValid())
                {
                    month = -1;
                    return;
                }
                AppendDay();
                AppendMonth();
            }
            else if (day == 1)
            {
                month = 0;
                if (!IsMonthValid() || !IsDayValid())
                {
                    month = -1;
                    return;
                }
                AppendMonth();
                AppendDay();
            }
            else
            {
                // With no roles known, the culture decides which slot is tried as the month,
                // swapping if that value is not 1-12. For example, with 14 and 3 in a month-first
                // culture, 14 fails as a month, so 3 becomes the month and 14 the day. If the day
                // then does not fit, its slot is read as a year instead.
                month = IsMonthBeforeDay() ? 0 : 1;
                day = 1 - month;
                if (!IsMonthValid())
                {
                    day = month;
                    month = 1 - day;
                    if (!IsMonthValid())
                    {
                        month = -1;
                        return;
                    }
                }

                if (IsDayValid())
                {
                    if (month != 0)
                    {
                        AppendDay();
                        AppendMonth();
                    }
                    else
                    {
                        AppendMonth();
                        AppendDay();
                    }
                }
                else
                {
                    year = day;
                    day = -1;
                    if (!IsYearValid())
                    {
                        month = -1;
                        return;
                    }
                    if (month != 0)
                    {
                        AppendYear();
                        AppendMonth();
                    }
                    else
                    {
                        AppendMonth();
                        AppendYear();
                    }
                }
            }
        }
        else if (componentCount == 3)
        {
            // With three components and a known year slot, the other two slots go to
            // PlaceMonthAndDay, and the month's position decides the token order.
            if (year == 0)
            {
                if (!IsYearValid() || !PlaceMonthAndDay(1, 2))
                {
                    month = -1;
                    return;
                }
                AppendYear();
                if (month != 1)
                {
                    AppendDay();
                    AppendMonth();
                }
                else
                {
                    AppendMonth();
                    AppendDay();
                }
            }
            else if (year == 1)
            {
                if (!IsYearValid() || !PlaceMonthAndDay(0, 2))
                {
                    month = -1;
                    return;
                }
                if (month != 0)
                {
                    AppendDay();
                    AppendYear();
                    AppendMonth();
                }
                else
                {
                    AppendMonth();
                    AppendYear();
                    AppendDay();
                }
            }
            else if (year == 2)
            {
                if (!IsYearValid() || !PlaceMonthAndDay(0, 1))
                {
                    month = -1;
                    return;
                }
                if (month != 0)
                {
                    AppendDay();
                    AppendMonth();
                }
                else
                {
                    AppendMonth();
                    AppendDay();
                }
                AppendYear();
            }
            else if (month == 0)
            {
                // Month first: the day goes to slot 2 when that slot is a single digit, because a
                // year needs two or four digits. Otherwise the day goes to slot 1, unless the
                // culture orders month, year, day. The year takes the remaining slot (3 - day),
                // and the two swap if the day does not fit.
                if (!IsMonthValid())
                {
                    month = -1;
                    return;
                }

                // verify stays true when a marker fixed the day or the roles were swapped, so both
                // year and day are checked again below.
                bool verify = true;
                if (day >= 0)
                {
                    year = 3 - day;
                }
                else
                {
                    if (values[2] < 10 && ends[2] - starts[2] == 1)
                        day = 2;
                    else
                        day = formatInfo.DateOrder() != ArrangementKind.MonthYearDay ? 1 : 2;
                    year = 3 - day;
                    if (!IsYearValid())
                    {
                        month = -1;
                        return;
                    }
                    if (!IsDayValid())
                    {
                        day = year;
                        year = 3 - day;
                    }
                    else
                    {
                        verify = false;
                    }
                }

                if (verify && (!IsYearValid() || !IsDayValid()))
                {
                    month = -1;
                    return;
                }

                AppendMonth();
                if (day != 1)
                {
                    AppendYear();
                    AppendDay();
                }
                else
                {
                    AppendDay();
                    AppendYear();
                }
            }
            else if (month == 1)
            {
                if (!IsMonthValid())
                {
                    month = -1;
                    return;
                }

                // Month in the middle: day and year share slots 0 and 2, with year = 2 - day. A
                // single-digit last component is the day. Otherwise the day is at slot 0 when the
                // culture puts the day before the year or the month has more than two characters.
                bool verify = true;
                if (day >= 0)
                {
                    year = 2 - day;
                }
                else
                {
                    if (values[2] < 10 && ends[2] - starts[2] == 1)
                        day = 2;
                    else
                        day = IsDayBeforeYear() || ends[1] - starts[1] > 2 ? 0 : 2;
                    year = 2 - day;
                    if (!IsYearValid())
                    {
                        month = -1;
                        return;
                    }
                    if (!IsDayValid())
                    {
                        day = year;
                        year = 2 - day;
                    }
                    else
                    {
                        verify = false;
                    }
                }

                if (verify && (!IsYearValid() || !IsDayValid()))
                {
                    month = -1;
                    return;
                }

                if (day != 0)
                {
                    AppendYear();
                    AppendMonth();
                    AppendDay();
                }
                else
                {
                    AppendDay();
                    AppendMonth();
                    AppendYear();
                }
            }
            else if (month == 2)
            {
                if (!IsMonthValid())
                {
                    month = -1;
                    return;
                }

                // Month last: day and year share slots 0 and 1, and the culture's day-before-year
                // preference decides the first try.
                bool verify = true;
                if (day >= 0)
                {
                    year = 1 - day;
                }
                else
                {
                    day = IsDayBeforeYear() ? 0 : 1;
                    year = 1 - day;
                    if (!IsYearValid())
                    {
                        month = -1;
                        return;
                    }
                    if (!IsDayValid())
                    {
                        day = year;
                        year = 1 - day;
                    }
                    else
                    {
                        verify = false;
                    }
                }

                if (verify && (!IsYearValid() || !IsDayValid()))
                {
                    month = -1;
                    return;
                }

                if (day != 0)
                {
                    AppendYear();
                    AppendDay();
                }
                else
                {
                    AppendDay();
                    AppendYear();
                }
                AppendMonth();
            }
            else if (day == 0)
            {
                // Day first: the month goes to slot 2 when that slot is a single digit, otherwise
                // to slot 1 unless the culture orders day, year, month. The year takes the
                // remaining slot, and the two swap if the month is not 1-12.
                if (values[2] < 10 && ends[2] - starts[2] == 1)
                    month = 2;
                else
                    month = formatInfo.DateOrder() != ArrangementKind.DayYearMonth ? 1 : 2;
                year = 3 - month;
                if (!IsYearValid())
                {
                    month = -1;
                    return;
                }
                if (!IsMonthValid())
                {
                    year = month;
                    month = 3 - year;
                    if (!IsYearValid() || !IsMonthValid())
                    {
                        month = -1;
                        return;
                    }
                }

                AppendDay();
                if (month != 1)
                {
                    AppendYear();
                    AppendMonth();
                }
                else
                {
                    AppendMonth();
                    AppendYear();
                }
            }
            else if (day == 1)
            {
                if (values[2] < 10 && ends[2] - starts[2] == 1)
                    month = 2;
                else
                    month = formatInfo.DateOrder() != ArrangementKind.YearDayMonth ? 1 : 2;
                year = 2 - month;
                if (!IsYearValid())
                {
                    month = -1;
                    return;
                }
                if (!IsMonthValid())
                {
                    year = month;
                    month = 2 - year;
                    if (!IsYearValid() || !IsMonthValid())
                    {
                        month = -1;
                        return;
                    }
                }

                if (month != 0)
                {
                    AppendYear();
                    AppendDay();
                    AppendMonth();
                }
                else
                {
                    AppendMonth();
                    AppendDay();
                    AppendYear();
                }
            }
            else if (day == 2)
            {
                if (values[0] < 10 && ends[1] - starts[0] == 1)
                    month = 0;
                else
                    month = formatInfo.DateOrder() != ArrangementKind.MonthYearDay ? 1 : 0;
                year = 1 - month;
                if (!IsYearValid())
                {
                    month = -1;
                    return;
                }
                if (!IsMonthValid())
                {
                    year = month;
                    month = 1 - year;
                    if (!IsYearValid() || !IsMonthValid())
                    {
                        month = -1;
                        return;
                    }
                }

                if (month != 0)
                {
                    AppendYear();
                    AppendMonth();
                }
                else
                {
                    AppendMonth();
                    AppendYear();
                }
                AppendDay();
            }
            else
            {
                // With no role known, the culture's order is tried first and then the fallback
                // orders.
                ApplyDefaultOrder();
                if (month < 0)
                    return;
            }
        }

        if (month < 0)
            return;

        // From here on month, day and year hold values instead of slots. A missing day becomes 1,
        // and a missing year comes from YearValue.
        month = values[month];
        day = day >= 0 ? values[day] : 1;
        year = YearValue();
    }

    // Places the month and the day on the two positions not taken by the year.
    private bool PlaceMonthAndDay(int low, int high)
    {
        // low and high are the two slots the year does not use, so low + high - x gives the slot
        // other than x. For example, with the year at 0, a month at 2 puts the day at 1. With no
        // marker, the culture picks which slot is tried as the month, swapping if it is not 1-12,
        // and the day must then fit that month.
        bool verify = true;
        if (month >= 0)
        {
            if (day < 0)
                day = low + high - month;
        }
        else if (day >= 0)
        {
            month = low + high - day;
        }
        else
        {
            month = IsMonthBeforeDay() ? low : high;
            day = low + high - month;
            if (!IsMonthValid())
            {
                day = month;
                month = low + high - day;
                if (!IsMonthValid())
                    return false;
            }
            if (!IsDayValid())
                return false;
            verify = false;
        }

        return !verify || (IsMonthValid() && IsDayValid());
    }

    private void ApplyDefaultOrder()
    {
        // Applies the culture's date order first. If those values do not fit, a fixed sequence of
        // other orders, chosen per culture order, is tried until one fits. For example, 13, 05, 10
        // in a month-day-year culture fail as months, so day-month-year gives day 13, month 5 and
        // year 10. An order value outside the switch gets no fallback.
        ApplyOrder(formatInfo.DateOrder());
        if (month > -1)
            return;

        switch (formatInfo.DateOrder())
        {
            case ArrangementKind.YearMonthDay:
                TryOrders(ArrangementKind.MonthDayYear, ArrangementKind.DayMonthYear, ArrangementKind.YearDayMonth);
                break;
            case ArrangementKind.DayMonthYear:
                TryOrders(ArrangementKind.MonthDayYear, ArrangementKind.YearMonthDay, ArrangementKind.YearDayMonth);
                break;
            case ArrangementKind.MonthDayYear:
                TryOrders(ArrangementKind.DayMonthYear, ArrangementKind.YearMonthDay, ArrangementKind.YearDayMonth);
                break;
            case ArrangementKind.YearDayMonth:
                TryOrders(ArrangementKind.DayMonthYear, ArrangementKind.YearMonthDay, ArrangementKind.MonthDayYear);
                break;
            case ArrangementKind.MonthYearDay:
                TryOrders(ArrangementKind.DayYearMonth, ArrangementKind.DayMonthYear, ArrangementKind.MonthDayYear,
                    ArrangementKind.YearMonthDay, ArrangementKind.YearDayMonth);
                break;
            case ArrangementKind.DayYearMonth:
                TryOrders(ArrangementKind.MonthYearDay, ArrangementKind.DayMonthYear, ArrangementKind.MonthDayYear,
                    ArrangementKind.YearMonthDay, ArrangementKind.YearDayMonth);
                break;
        }
    }

    private void TryOrders(params ArrangementKind[] orders)
    {
        // Stops at the first order that leaves month set.
        foreach (ArrangementKind order in orders)
        {
            ApplyOrder(order);
            if (month > -1)
                return;
        }
    }

    private void ApplyOrder(ArrangementKind order)
    {
        // Sets the three roles for the given order. If all three pass, the tokens are written in
        // that order; otherwise failure is marked with month = -1. The month check runs before the
        // day check because IsDayValid reads the month's value.
        switch (order)
        {
            case ArrangementKind.YearMonthDay:
                year = 0;
                month = 1;
                day = 2;
                if (IsYearValid() && IsMonthValid() && IsDayValid())
                {
                    AppendYear();
                    AppendMonth();
                    AppendDay();
                    return;
                }
                break;
            case ArrangementKind.DayMonthYear:
                day = 0;
                month = 1;
                year = 2;
                if (IsYearValid() && IsMonthValid() && IsDayValid())
                {
                    AppendDay();
                    AppendMonth();
                    AppendYear();
                    return;
                }
                break;
            case ArrangementKind.MonthDayYear:
                month = 0;
                day = 1;
                year = 2;
                if (IsYearValid() && IsMonthValid() && IsDayValid())
                {
                    AppendMonth();
                    AppendDay();
                    AppendYear();
                    return;
                }
                break;
            case ArrangementKind.YearDayMonth:
                year = 0;
                day = 1;
                month = 2;
                if (IsYearValid() && IsMonthValid() && IsDayValid())
                {
                    AppendYear();
                    AppendDay();
                    AppendMonth();
                    return;
                }
                break;
            case ArrangementKind.MonthYearDay:
                month = 0;
                year = 1;
                day = 2;
                if (IsYearValid() && IsMonthValid() && IsDayValid())
                {
                    AppendMonth();
                    AppendYear();
                    AppendDay();
                    return;
                }
                break;
            case ArrangementKind.DayYearMonth:
                day = 0;
                year = 1;
                month = 2;
                if (IsYearValid() && IsMonthValid() && IsDayValid())
                {
                    AppendDay();
                    AppendYear();
                    AppendMonth();
                    return;
                }
                break;
            default:
                return;
        }

        month = -1;
    }

    private bool IsMonthBeforeDay()
    {
        // False for the three orders that place the day before the month, true for every other
        // value.
        switch (formatInfo.DateOrder())
        {
            case ArrangementKind.DayMonthYear:
            case ArrangementKind.YearDayMonth:
            case ArrangementKind.DayYearMonth:
                return false;
            default:
                return true;
        }
    }

    private bool IsDayBeforeYear()
    {
        // False for the three orders that place the year before the day, true for every other
        // value.
        switch (formatInfo.DateOrder())
        {
            case ArrangementKind.YearMonthDay:
            case ArrangementKind.YearDayMonth:
            case ArrangementKind.MonthYearDay:
                return false;
            default:
                return true;
        }
    }

    private int DaysInMonth()
    {
        // Reads the month's value through its slot, so month must be set. Below August odd months
        // have 31 days, and from August on even months do: 4 gives 30 + 0 = 30, 7 gives 31, and 9
        // gives 31 - 1 = 30. February follows the leap-year rule for YearValue, which is today's
        // year when no year is placed.
        int monthValue = values[month];
        if (monthValue == 2)
            return DateTime.IsLeapYear(YearValue()) ? 29 : 28;
        if (monthValue < 8)
            return 30 + monthValue % 2;
        return 31 - monthValue % 2;
    }

    private int YearValue()
    {
        // Years written with three or more digits are used as written. Shorter ones are offset by
        // settings.BaseYear, so 10 becomes 10 + BaseYear.
        if (year < 0)
            return DateTime.Today.Year;

        int yearValue = values[year];
        if (ends[year] - starts[year] >= 3)
            return yearValue;
        yearValue += settings.BaseYear;
        return yearValue;
    }

    private bool IsYearValid()
    {
        // Requires the year slot to be set. Only two- or four-digit spellings pass, so 5 or 123 is
        // refused.
        if (values[year] < 0 || values[year] > 9999)
            return false;

        int digits = ends[year] - starts[year];
        return digits == 2 || digits == 4;
    }

    private bool IsMonthValid()
    {
        // Values 1 to 12 pass, but a spelling of three or more characters must not start with 0,
        // which refuses a numeric spelling such as 012.
        if (values[month] <= 0 || values[month] >= 13)
            return false;
        if (ends[month] - starts[month] < 3)
            return true;
        return chars[starts[month]] != '0';
    }

    private bool IsDayValid()
    {
        // The day must fit the month, which therefore must already be set, and must be written
        // with at most two characters.
        if (values[day] <= 0 || values[day] > DaysInMonth())
            return false;
        return ends[day] - starts[day] < 3;
    }

    private void AppendYear()
    {
        if (ends[year] - starts[year] > 2)
            format.Append(RecordTableEnumerator.GetString("", 7));
        else
            format.Append(RecordTableEnumerator.GetString("", 7));

        AppendSeparatorAfter(year, true);
    }

    private void AppendMonth()
    {
        // One character gives m. Two characters give the looked-up string when the value is below
        // 10 or the day is a two-digit value below 10, and m otherwise. Three or more characters,
        // as with month names, give the looked-up string.
        switch (ends[month] - starts[month])
        {
            case 1:
                format.Append('m');
                break;
            case 2:
                if (values[month] < 10 || (day > -1 && values[day] < 10 && ends[day] - starts[day] > 1))
                    format.Append(RecordTableEnumerator.GetString("", 5));
                else
                    format.Append('m');
                break;
            case 3:
                format.Append(RecordTableEnumerator.GetString("", 5));
                break;
            default:
                format.Append(RecordTableEnumerator.GetString("", 5));
                break;
        }

        AppendSeparatorAfter(month, true);
    }

    private void AppendDay()
    {
        // A one-digit day gives d and a two-digit day below 10 gives the looked-up string. A day
        // of 10 or more gives d, unless the month is a two-digit value below 10, which matches the
        // pairing rule in AppendMonth.
        if (ends[day] - starts[day] == 1)
            format.Append('d');
        else if (values[day] < 10)
            format.Append(RecordTableEnumerator.GetString("", 8));
        else if (month <= -1 || values[month] >= 10 || ends[month] - starts[month] != 2)
            format.Append('d');
        else
            format.Append(RecordTableEnumerator.GetString("", 8));

        AppendSeparatorAfter(day, true);
    }

    private bool IsSeparator(char value)
    {
        // Space, comma, hyphen, slash and the culture's group separator count as separators after
        // a month name.
        switch (value)
        {
            case ' ':
            case ',':
            case '-':
            case '/':
                return true;
        }
        return value == formatInfo.GroupSeparator();
    }

    private void ResolveDateSegment(int start, int end)
    {
        month = -1;
    }

    private void ResolveTimeSegment(int start, int end)
    {
        minute = -1;
    }
    #endregion
}
