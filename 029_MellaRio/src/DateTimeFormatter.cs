/// <summary>
/// Formats values with date and time number formats, and rewrites those format strings before
/// output. Format sends doubles and ints through FormatNumber, which turns a serial number into a
/// DateTime. It sends DateTime values through a wrapper that may compute a serial number, and both
/// routes end in the virtual FormatDateTime; other type codes fall back to the base writer.
/// AppendFormatted first runs ParseFormat to normalize a format into a StringBuilder, which records
/// in the shared flags field which date parts it met. It then rescans that normalized text with
/// AppendToken, and HasFlag reads the bits the earlier parsing set.
/// </summary>
internal abstract class DateTimeFormatter : ValueWriterBase
{
    /// <summary>
    /// Each constant is a distinct bit, OR-ed into flags to record which kinds of token were met,
    /// so any combination can be stored without overlap.
    /// </summary>
    internal const short FlagYear = 0x1;

    internal const short FlagMonth = 0x2;

    internal const short FlagDay = 0x4;

    internal const short FlagHour = 0x8;

    internal const short FlagMinute = 0x10;

    internal const short FlagSecond = 0x20;

    /// <summary>
    /// ParseFormat sets this together with FlagMonth for a month run of three or more letters.
    /// </summary>
    internal const short FlagPeriod = 0x40;

    /// <summary>
    /// ParseFormat sets this when it copies an AM/PM style marker.
    /// </summary>
    internal const short FlagFraction = 0x80;

    /// <summary>
    /// Set only when G/g is copied unchanged because the locale does not match.
    /// </summary>
    internal const short FlagLiteral = 0x100;

    /// <summary>
    /// Accumulated token bits; ParseFormat only ever sets bits here and never clears them.
    /// </summary>
    private short flags;

    internal DateTimeFormatter(ColorTagParser parent, string name) : base(parent, name) { }

    /// <summary>
    /// Picks the path by type code, and Int32 values are widened to double so they take the same
    /// serial-number path as doubles. For any other code the base result is used, and when its mode
    /// is Invalid the raw value is written into it with WriteValue.
    /// </summary>
    public override StyledText Format(ParseSettings formatProvider, System.TypeCode targetCode, object value)
    {
        StyledText wrapper = default(StyledText);
        switch (targetCode)
        {
            case System.TypeCode.Double:
                return this.FormatNumber(formatProvider, (double)value);
            case System.TypeCode.Int32:
                return this.FormatNumber(formatProvider, ((int)value));
            case System.TypeCode.DateTime:
                return this.FormatDateTime(formatProvider, (System.DateTime)value);
            default:
                wrapper = base.Format(formatProvider, targetCode, value);
                if (wrapper.Mode() == ProtectionLevel.Invalid)
                {
                    this.WriteValue(value, targetCode, wrapper);
                }

                break;
        }

        return wrapper;
    }

    /// <summary>
    /// Uses base formatting, then replaces the result with the provider's separator as a single
    /// character when the result is Invalid, the serial is negative and serial dates are in use.
    /// From the DateTime path oaDate is 0.0 unless IsElapsedSpan is true, so only elapsed spans can
    /// reach that replacement there.
    /// </summary>
    internal virtual StyledText FormatDateTime(
        ParseSettings formatProvider,
        System.DateTime dt,
        double oaDate,
        bool isInSecondFormat)
    {
        StyledText wrapper = base.Format(formatProvider, System.TypeCode.DateTime, dt);
        if (wrapper.Mode() == ProtectionLevel.Invalid && oaDate < 0 && this.UsesSerialDates)
        {
            wrapper.SetSingleChar(formatProvider.Separator);
        }

        return wrapper;
    }

    /// <summary>
    /// The serial number is computed only when IsElapsedSpan is true; otherwise 0.0 is passed,
    /// which never counts as negative in FormatDateTime.
    /// </summary>
    private StyledText FormatDateTime(ParseSettings formatProvider, System.DateTime targetDate)
    {
        return this.FormatDateTime(
            formatProvider,
            targetDate,
            this.IsElapsedSpan ? base.ToSerialNumber(targetDate) : 0.0,
            true);
    }

    private StyledText FormatNumber(ParseSettings formatProvider, double oaDate)
    {
        // Serials above this bound are formatted as plain doubles and then replaced by the
        // separator character, without any DateTime conversion.
        if (oaDate > 2958465.999994)
        {
            StyledText wrapper = base.Format(formatProvider, System.TypeCode.Double, oaDate);
            wrapper.SetSingleChar(formatProvider.Separator);
            return wrapper;
        }

        // For negative serials, or when UsesSerialDates is false, DateTime.MinValue is passed, but
        // oaDate still goes along. For example, -1.5 gives MinValue with oaDate -1.5, and the
        // result becomes the separator if the base result is Invalid.
        System.DateTime dt = System.DateTime.MinValue;
        if (this.UsesSerialDates && oaDate >= 0)
        {
            dt = this.ToDateTime(oaDate);
        }

        return this.FormatDateTime(formatProvider, dt, oaDate, true);
    }

    protected void AppendFormatted(
        char[] format,
        int startIndex,
        int endIndex,
        System.Text.StringBuilder sb)
    {
        // Two passes: ParseFormat appends normalized text at the end of sb, that text is cut back
        // out into a new array and removed from sb, and the second pass then writes the final
        // output from the same starting point.
        int formatStart = sb.Length;
        this.ParseFormat(format, startIndex, endIndex, sb);
        format = sb.ToString().Substring(formatStart).ToCharArray();
        sb.Length = formatStart;
        startIndex = 0;
        endIndex = format.Length;
        while (startIndex < endIndex)
        {
            char ch = format[startIndex];
            // An a/A that starts a span recognized by ScanDateToken is quoted whole with
            // AppendQuotedRange; if the scan does not advance, the character goes through
            // AppendToken like any other.
            if (ch == 'A' || ch == 'a')
            {
                int tokenEnd = DateTimeHelper.ScanDateToken(format, startIndex, endIndex);
                if (tokenEnd > startIndex)
                {
                    DateTimeHelper.AppendQuotedRange(sb, format, startIndex, tokenEnd);
                    startIndex = tokenEnd;
                    continue;
                }
            }

            startIndex = this.AppendToken(format, startIndex, endIndex, sb);
        }
    }

    protected void ParseFormat(
        char[] format,
        int startIndex,
        int endIndex,
        System.Text.StringBuilder sb)
    {
        // pendingMonth holds the sb index of a one- or two-letter M run that may still turn into
        // minutes. lastToken is the last d, y, s, h/H or bracketed hour seen. isMinuteFound stops
        // a later run after seconds from also becoming minutes.
        int pendingMonth = -1;
        char lastToken = ' ';
        bool isMinuteFound = false;
        // Passed unchanged to every RecordTableEnumerator.b call below.
        int stringKey = 7;
        while (startIndex < endIndex)
        {
            char ch = format[startIndex];
            switch (ch)
            {
                case 'A':
                case 'a':
                    sb.Append(format[startIndex]);
                    startIndex++;
                    break;
                case 'B':
                case 'b':
                    // Locale tests compare the primary language of the source's LCID with the
                    // given identifier; when they do not match, the letter is copied unchanged.
                    if (LocaleIdentifiers.HasSamePrimaryLanguage(30, this.context.Source.Lcid()))
                    {
                        sb.Append('y');
                        this.SetFlag(FlagYear, true);
                    }
                    else
                    {
                        sb.Append(format[startIndex]);
                    }

                    startIndex++;
                    break;
                case 'D':
                case 'd':
                    // Day letters are always written lowercase, and they drop any pending M run so
                    // that a later s no longer rewrites it.
                    pendingMonth = -1;
                    sb.Append('d');
                    lastToken = 'd';
                    this.SetFlag(FlagDay, true);
                    startIndex++;
                    break;
                case 'E':
                case 'e':
                    // A whole run of e/E collapses into one string appended from
                    // RecordTableEnumerator.b, and the year flag is set.
                    sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                    this.SetFlag(FlagYear, true);
                    startIndex++;
                    while (startIndex < endIndex && (format[startIndex] == 'e' || format[startIndex] == 'E'))
                    {
                        startIndex++;
                    }

                    break;
                case 'G':
                case 'g':
                    if (LocaleIdentifiers.HasSamePrimaryLanguage(16, this.context.Source.Lcid()))
                    {
                        sb.Append('d');
                        this.SetFlag(FlagDay, true);
                    }
                    else
                    {
                        this.SetFlag(FlagLiteral, true);
                        sb.Append(format[startIndex]);
                    }

                    startIndex++;
                    break;
                case 'H':
                case 'h':
                    pendingMonth = -1;
                    // The hour letter keeps its case and is remembered, so a following M run is
                    // read as minutes.
                    lastToken = format[startIndex];
                    sb.Append(format[startIndex]);
                    this.SetFlag(FlagHour, true);
                    startIndex++;
                    break;
                case 'J':
                    if (LocaleIdentifiers.HasSamePrimaryLanguage(7, this.context.Source.Lcid()))
                    {
                        sb.Append('y');
                        this.SetFlag(FlagYear, true);
                    }
                    else
                    {
                        sb.Append(format[startIndex]);
                    }

                    startIndex++;
                    break;
                case 'T':
                    if (LocaleIdentifiers.HasSamePrimaryLanguage(7, this.context.Source.Lcid()))
                    {
                        sb.Append('d');
                        this.SetFlag(FlagDay, true);
                    }
                    else
                    {
                        sb.Append(format[startIndex]);
                    }

                    startIndex++;
                    break;
                case 'M':
                case 'm':
                    // Detects an AM/PM marker. The A has already been copied by its own case, so
                    // the next four characters are copied as they are. For example, in "h AM/PM"
                    // at index 3 the code copies "M/PM" and moves to index 7.
                    if (startIndex > 0
                        && startIndex + 3 < endIndex
                        && format[startIndex + 1] == '/'
                        && (format[startIndex - 1] == 'a' || format[startIndex - 1] == 'A')
                        && (format[startIndex + 2] == 'p' || format[startIndex + 2] == 'P')
                        && (format[startIndex + 3] == 'm' || format[startIndex + 3] == 'M'))
                    {
                        sb.Append(format, startIndex, 4);
                        startIndex += 4;
                        this.SetFlag(FlagFraction, true);
                        break;
                    }

                    // pendingMonth briefly holds the format index of the run start, so that the
                    // run length can be measured.
                    pendingMonth = startIndex;
                    startIndex++;
                    while (startIndex < endIndex && (format[startIndex] == 'M' || format[startIndex] == 'm'))
                    {
                        startIndex++;
                    }

                    int runLength = startIndex - pendingMonth;
                    // A run of one or two letters becomes minutes after an hour token. After
                    // seconds it becomes minutes only if no minutes were found yet. Otherwise it
                    // stays 'M', and its sb position is kept so a later s can rewrite it; for
                    // example, in "mm:ss" the "MM" waits until the first s turns it into "mm".
                    if (runLength <= 2)
                    {
                        char outChar = 'M';
                        bool isResolved = false;
                        if (lastToken == 'H' || lastToken == 'h')
                        {
                            outChar = 'm';
                            isMinuteFound = true;
                            isResolved = true;
                            this.SetFlag(FlagMinute, true);
                        }
                        else if (lastToken == 's')
                        {
                            if (!isMinuteFound)
                            {
                                outChar = 'm';
                                isMinuteFound = true;
                                this.SetFlag(FlagMinute, true);
                            }

                            isResolved = true;
                        }

                        sb.Append(outChar, runLength);
                        pendingMonth = isResolved ? -1 : sb.Length - runLength;
                    }
                    else
                    {
                        // A run of three or more letters becomes one string from
                        // RecordTableEnumerator.b, sets both the month and period flags, and
                        // leaves nothing pending.
                        pendingMonth = -1;
                        sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        this.SetFlag(FlagMonth, true);
                        this.SetFlag(FlagPeriod, true);
                    }

                    break;
                case 'R':
                case 'r':
                    // R/r runs become one appended string only for the two listed identifiers;
                    // elsewhere a single letter is copied and the next one is handled on its own.
                    if (LocaleIdentifiers.HasSamePrimaryLanguage(17, this.context.Source.Lcid())
                        || LocaleIdentifiers.HasSamePrimaryLanguage(2052, this.context.Source.Lcid()))
                    {
                        sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                        this.SetFlag(FlagYear, true);
                        startIndex++;
                        while (startIndex < endIndex && (format[startIndex] == 'r' || format[startIndex] == 'R'))
                        {
                            startIndex++;
                        }
                    }
                    else
                    {
                        sb.Append(format[startIndex]);
                        startIndex++;
                    }

                    break;
                case 'S':
                case 's':
                    // Walks forward from the pending position, turning each consecutive 'M' into
                    // 'm', and stops at the first other character or at the end of sb.
                    if (pendingMonth > -1)
                    {
                        int length = sb.Length;
                        while (pendingMonth < length && sb[pendingMonth] == 'M')
                        {
                            sb[pendingMonth] = 'm';
                            this.SetFlag(FlagMinute, true);
                            pendingMonth++;
                        }

                        pendingMonth = -1;
                        isMinuteFound = true;
                    }

                    // Seconds are always written lowercase, one letter per input letter.
                    lastToken = 's';
                    sb.Append('s');
                    this.SetFlag(FlagSecond, true);
                    startIndex++;
                    break;
                case 'Y':
                case 'y':
                    pendingMonth = -1;
                    sb.Append('y');
                    lastToken = 'y';
                    this.SetFlag(FlagYear, true);
                    startIndex++;
                    break;
                // The character U+0E14 maps to a month letter only when the locale matches
                // identifier 30.
                case '\u0E14':
                    if (LocaleIdentifiers.HasSamePrimaryLanguage(30, this.context.Source.Lcid()))
                    {
                        sb.Append('M');
                        this.SetFlag(FlagMonth, true);
                    }
                    else
                    {
                        sb.Append(format[startIndex]);
                    }

                    startIndex++;
                    break;
                case '[':
                    // Only the state and flags are updated here, and the bracket text itself is
                    // written by AppendPlainText. A bracketed hour sets lastToken so that
                    // following Ms become minutes. A bracketed minute sets isMinuteFound, so an M
                    // run after seconds stays a month.
                    if (startIndex + 1 < endIndex)
                    {
                        char bracketChar = format[startIndex + 1];
                        if (bracketChar == 'H' || bracketChar == 'h')
                        {
                            lastToken = bracketChar;
                            this.SetFlag(FlagHour, true);
                        }
                        else if (bracketChar == 'M' || bracketChar == 'm')
                        {
                            isMinuteFound = true;
                            this.SetFlag(FlagMinute, true);
                        }
                    }

                    startIndex = this.AppendPlainText(format, startIndex, endIndex, sb);
                    break;
                default:
                    startIndex = this.AppendPlainText(format, startIndex, endIndex, sb);
                    break;
            }
        }

        // A run still pending at the end was never claimed as minutes, so it is recorded as a
        // month.
        if (pendingMonth > -1)
        {
            this.SetFlag(FlagMonth, true);
        }
    }

    /// <summary>
    /// Characters inside a ScanDateToken span are escaped one by one with a backslash so the later
    /// pass treats them as literals; anything else goes to the base.
    /// </summary>
    protected override int AppendPlainText(char[] format, int startIndex, int endIndex, System.Text.StringBuilder sb)
    {
        int middleStartIndex = DateTimeHelper.ScanDateToken(format, startIndex, endIndex);
        if (middleStartIndex > startIndex)
        {
            while (startIndex < middleStartIndex)
            {
                sb.Append('\\');
                sb.Append(format[startIndex]);
                startIndex++;
            }

            return startIndex;
        }

        return base.AppendPlainText(format, startIndex, endIndex, sb);
    }

    /// <summary>
    /// In the second pass a ScanDateToken span is copied raw, a '/' becomes the source's locale
    /// date separator, and everything else goes to the base. The method returns the index just
    /// after the consumed text.
    /// </summary>
    protected override int AppendToken(
        char[] format,
        int startIndex,
        int endIndex,
        System.Text.StringBuilder sb)
    {
        int middleStartIndex = DateTimeHelper.ScanDateToken(format, startIndex, endIndex);
        if (middleStartIndex > startIndex)
        {
            sb.Append(format, startIndex, middleStartIndex - startIndex);
            return middleStartIndex;
        }

        if (format[startIndex] == '/')
        {
            sb.Append(this.context.Source.Symbols().DateSeparator());
            startIndex++;
        }
        else
        {
            startIndex = base.AppendToken(format, startIndex, endIndex, sb);
        }

        return startIndex;
    }

    /// <summary>
    /// When true, DateTime values are turned into serial numbers before FormatDateTime; the default
    /// of false passes 0.0.
    /// </summary>
    public virtual bool IsElapsedSpan
    {
        get { return false; }
    }

    /// <summary>
    /// When false, numbers are never turned into dates (MinValue is used instead), and negative
    /// serials never get the separator substitution.
    /// </summary>
    public virtual bool UsesSerialDates
    {
        get { return true; }
    }

    public override ProtectionLevel Parser()
    {
        return ProtectionLevel.DateTime;
    }

    internal bool HasFlag(short flag)
    {
        // True when any bit of flag is set, so a combined mask tests for any of its bits, not all
        // of them.
        return (this.flags & flag) != 0;
    }

    protected void SetFlag(short flag, bool enable)
    {
        if (enable)
        {
            this.flags |= flag;
        }
        else
        {
            // ~ produces an int, so the result is cast back to short before the bits are cleared.
            this.flags &= (short)(~flag);
        }
    }
}
