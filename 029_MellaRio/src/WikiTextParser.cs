/*
 * Splits a date and time number format into an ordered list of parts, then formats a value by
 * joining what each part writes. ParseFormat first rewrites the format through the base overload,
 * then scans it. Runs of date letters become pattern strings for DateTimeFormatter2, runs opened
 * by '_' or '*' become CellFormatWriter number parts, and special tokens (five M's, bracketed
 * elapsed units, AM/PM markers, runs of a's, fractional seconds) become their own parts, with
 * nearby literal text attached as a prefix or suffix. The scan also sets the rounding step, the
 * elapsed and date flags, and the column indexes. FormatDateTime and Register both read the parts
 * array the scan builds.
 */
using System;
using System.Collections;
using System.Text;

internal partial class WikiTextParser : DateTimeFormatter
{
    /// <summary>
    /// Flag bit set through SetFlag whenever an AM/PM marker is parsed. After the scan it decides
    /// whether hour letters in plain date patterns become 'h' or 'H'.
    /// </summary>
    private const short AmPmFlag = 128;

    internal WikiTextParser(ColorTagParser parser, string format) : base(parser, format)
    {
    }

    /// <summary>
    /// Returns the column indexes gathered from number parts. ParseFormat assigns the field only
    /// when at least one number part reported indexes.
    /// </summary>
    internal override int[] GetColumnIndexes()
    {
        return columnIndexes;
    }

    internal override StyledText FormatDateTime(ParseSettings settings, DateTime value, double number, bool round)
    {
        // Rounding applies only when the caller asks for it, the step is nonzero and the format
        // has date content. The step is 500 ms for whole seconds, 50 for one fraction digit, 5 for
        // two, and zero for three or more.
        if (round && roundingMilliseconds != 0 && UsesSerialDates)
        {
            // Adding the step to a value past roundingLimit would go beyond DateTime.MaxValue.
            // Such values are handed to the base formatter instead, and an unresolved result there
            // is replaced by the settings' separator character.
            if (value.CompareTo(roundingLimit) > 0)
            {
                StyledText overflow = base.FormatDateTime(settings, value, number, round);
                if (overflow.Mode() == ProtectionLevel.Unresolved)
                {
                    overflow.SetSingleChar(settings.Separator);
                }
                return overflow;
            }
            // Adds half of the smallest shown unit once, so every later call passes false. For
            // example, with one fraction digit, 12.46 s becomes 12.51 s before any part sees it.
            value = value.AddMilliseconds(roundingMilliseconds);
        }

        // The base formatter is tried first, and any result it resolves is returned unchanged.
        // Only an Unresolved result is rebuilt from the parsed parts.
        StyledText result = base.FormatDateTime(settings, value, number, false);
        if (result.Mode() != ProtectionLevel.Unresolved)
        {
            return result;
        }
        // This is null when no number part contributed indexes, so the attributes are left as the
        // base set them.
        if (columnIndexes != null)
        {
            result.SetAttributes(columnIndexes);
        }

        StringBuilder text = new StringBuilder();
        int position = 0;
        // Parts are written in format order. Number parts are formatted from the constant 0d
        // rather than from value, and AppendNumberText returns the running position handed to the
        // next number part.
        for (int index = 0; index < parts.Length; index++)
        {
            if (parts[index].Parser() == ProtectionLevel.Number)
            {
                position = AppendNumberText(result, ((CellFormatWriter)parts[index]).Format(settings, TypeCode.Double, 0d), text, position);
            }
            else
            {
                // Passing false here keeps rounding from being applied a second time.
                StyledText partText = ((DateTimeFormatter)parts[index]).FormatDateTime(settings, value, number, false);
                text.Append(partText.Chars());
            }
        }
        result.SetText(ProtectionLevel.DateTime, text.ToString());
        return result;
    }

    /// <summary>
    /// Scans the format once, left to right. The pending buffer text holds either a date run, a
    /// number run or plain literal text, and the two flags tell which one it is.
    /// </summary>
    protected override void ParseFormat(char[] format, int start, int end)
    {
        // State is reset first, so a reparse starts with no elapsed or date content and with the
        // whole-second step of 500 ms, which fraction tokens can only lower.
        hasElapsedTime = false;
        hasDateTime = false;
        roundingMilliseconds = 500;
        bool inDatePattern = false;
        bool inNumberPattern = false;
        // items holds pattern strings that still await DateTimeFormatter2, along with finished
        // part objects. indexes collects the column indexes of number parts.
        ArrayList items = new ArrayList(3);
        ArrayList indexes = new ArrayList(3);
        StringBuilder text = new StringBuilder(end - start);
        // The base overload writes its rewritten form of the range into text. Scanning then runs
        // over that result from index zero, and text is emptied so it can serve as the pending
        // buffer.
        ParseFormat(format, start, end, text);
        format = text.ToString().ToCharArray();
        text.Length = 0;
        start = 0;
        end = format.Length;

        while (start < end)
        {
            char current = format[start];
            switch (current)
            {
                // A date letter closes any pending number run and extends the current date
                // pattern.
                case 's':
                case 'y':
                case 'd':
                case 'g':
                case 'h':
                case 'm':
                case 'G':
                case 'H':
                    if (inNumberPattern)
                    {
                        AddNumberPart(items, indexes, text);
                        inNumberPattern = false;
                    }
                    inDatePattern = true;
                    text.Append(format[start]);
                    start++;
                    break;

                case 'M':
                {
                    // Only exactly five M's form the month-initial token. MMMM or MMMMMM, for
                    // example, are copied back letter by letter into the date pattern.
                    int monthStart = start;
                    start++;
                    while (start < end && format[start] == 'M')
                    {
                        start++;
                    }
                    if (start - monthStart == 5)
                    {
                        AddPart(items, indexes, text, inDatePattern, inNumberPattern, new MonthInitialToken(context, null, null));
                        inDatePattern = false;
                        inNumberPattern = false;
                    }
                    else
                    {
                        if (inNumberPattern)
                        {
                            AddNumberPart(items, indexes, text);
                            inNumberPattern = false;
                        }
                        inDatePattern = true;
                        for (; monthStart < start; monthStart++)
                        {
                            text.Append('M');
                        }
                    }
                    break;
                }

                case '[':
                {
                    // kind is 0 for hours, 1 for minutes and 2 for seconds; -1 means the bracket
                    // is not an elapsed unit.
                    int kind = -1;
                    if (start + 1 < end)
                    {
                        switch (format[start + 1])
                        {
                            case 'h':
                            case 'H':
                                kind = 0;
                                break;
                            case 'm':
                            case 'M':
                                kind = 1;
                                break;
                            case 's':
                            case 'S':
                                kind = 2;
                                break;
                        }
                    }
                    if (kind > -1)
                    {
                        hasElapsedTime = true;
                        // The token length is the letter count. For "[hh]", start skips '[' and
                        // the first 'h', the loop stops at ']', and start++ passes it, giving a
                        // length of 2.
                        start += 2;
                        int tokenStart = start;
                        while (start < end && format[start] != ']')
                        {
                            start++;
                        }
                        start++;
                        AddPart(items, indexes, text, inDatePattern, inNumberPattern, new ElapsedTimeFormat(context, null, null, kind, start - tokenStart));
                        inDatePattern = false;
                        inNumberPattern = false;
                    }
                    else
                    {
                        // Any other bracket, or one at the very end, goes to the context's
                        // color-tag parser, which returns the position to resume from.
                        start = context.ParseColorTag(format, start, end, text, false);
                    }
                    break;
                }

                case '_':
                case '*':
                    // A pending date pattern is stored as a plain string, not unquoted, before the
                    // number run begins.
                    if (inDatePattern)
                    {
                        items.Add(text.ToString());
                        text.Length = 0;
                        inDatePattern = false;
                    }
                    inNumberPattern = true;
                    // Padding and fill codes take the next character too, when the format has one.
                    text.Append(format[start]);
                    start++;
                    if (start < end)
                    {
                        text.Append(format[start]);
                        start++;
                    }
                    break;

                case 'a':
                case 'A':
                {
                    bool handled = false;
                    // Every recognised form needs at least three characters from here. A lone "a"
                    // or "am" at the end therefore falls through to plain text.
                    if (start + 2 < format.Length)
                    {
                        char next = format[start + 1];
                        if (next == 'M' || next == 'm')
                        {
                            // The five-character form keeps both halves in their original case,
                            // for example "am" and "pm".
                            if (format[start + 2] == '/' && start + 4 < format.Length
                                && (format[start + 3] == 'p' || format[start + 3] == 'P')
                                && (format[start + 4] == 'm' || format[start + 4] == 'M'))
                            {
                                AddPart(items, indexes, text, inDatePattern, inNumberPattern, new AmPmToken(context, null, null, new string(format, start, 2), new string(format, start + 3, 2)));
                                inDatePattern = false;
                                inNumberPattern = false;
                                SetFlag(AmPmFlag, true);
                                start += 5;
                                handled = true;
                            }
                        }
                        else if (next == 'a' || next == 'A')
                        {
                            // A run of three or more a's forms a localized name part. The flag is
                            // true for four or more, so "aaa" passes false and "aaaa" passes true.
                            int stop = start + 2;
                            while (stop < format.Length && (format[stop] == 'A' || format[stop] == 'a'))
                            {
                                stop++;
                            }
                            if (stop - start > 2)
                            {
                                AddPart(items, indexes, text, inDatePattern, inNumberPattern, new LocalizedDateFormat(context, null, null, stop - start > 3));
                                inDatePattern = false;
                                inNumberPattern = false;
                                start = stop;
                                handled = true;
                            }
                        }
                        else if (next == '/')
                        {
                            // This is the three-character form, whose two halves are single
                            // letters.
                            if (format[start + 2] == 'p' || format[start + 2] == 'P')
                            {
                                AddPart(items, indexes, text, inDatePattern, inNumberPattern, new AmPmToken(context, null, null, new string(format, start, 1), new string(format, start + 2, 1)));
                                inDatePattern = false;
                                inNumberPattern = false;
                                start += 3;
                                SetFlag(AmPmFlag, true);
                                handled = true;
                            }
                        }
                    }
                    if (!handled)
                    {
                        start = AppendPlainText(format, start, format.Length, text);
                    }
                    break;
                }

                case '\u4E0A':
                    // Matches a five-character marker: the two characters of
                    // ExcelConstants.MorningMarker, a '/', then the two of AfternoonMarker.
                    // Otherwise the character is kept as literal text.
                    if (start + 4 < format.Length
                        && format[start + 1] == ExcelConstants.MorningMarker[1]
                        && format[start + 2] == '/'
                        && format[start + 3] == ExcelConstants.AfternoonMarker[0]
                        && format[start + 4] == ExcelConstants.AfternoonMarker[1])
                    {
                        AddPart(items, indexes, text, inDatePattern, inNumberPattern, new AmPmToken(context, null, null, new string(format, start, 2), new string(format, start + 3, 2)));
                        inDatePattern = false;
                        inNumberPattern = false;
                        SetFlag(AmPmFlag, true);
                        start += 5;
                    }
                    else
                    {
                        text.Append(format[start]);
                        start++;
                    }
                    break;

                case '.':
                    // A dot counts as a fraction separator only directly after 's', and the zeros
                    // that follow give the digit count.
                    if (start > 0 && format[start - 1] == 's')
                    {
                        start++;
                        int digitsStart = start;
                        while (start < end && format[start] == '0')
                        {
                            start++;
                        }
                        if (start > digitsStart)
                        {
                            AddPart(items, indexes, text, inDatePattern, inNumberPattern, new FractionalSecondsToken(context, null, null, start - digitsStart));
                            inDatePattern = false;
                            inNumberPattern = false;
                            // Math.Min keeps the smallest step when several fraction tokens
                            // appear. For example, ".0" and then ".00" ends with a step of 5.
                            switch (start - digitsStart)
                            {
                                case 1:
                                    roundingMilliseconds = Math.Min(50, roundingMilliseconds);
                                    break;
                                case 2:
                                    roundingMilliseconds = Math.Min(5, roundingMilliseconds);
                                    break;
                                default:
                                    roundingMilliseconds = 0;
                                    break;
                            }
                        }
                        else
                        {
                            // With no zeros after it, the dot has already been consumed, and it is
                            // kept as literal text.
                            text.Append('.');
                        }
                    }
                    else
                    {
                        text.Append('.');
                        start++;
                    }
                    break;

                default:
                    start = AppendPlainText(format, start, end, text);
                    break;
            }
        }

        // Flushes whatever the buffer holds when the scan ends, just as AddPart does before a
        // token.
        if (inDatePattern)
        {
            items.Add(text.ToString());
        }
        else if (inNumberPattern)
        {
            AddNumberPart(items, indexes, text);
        }
        else if (text.Length > 0)
        {
            // With both flags clear and items present, the last item was added by AddPart.
            // Trailing literal text therefore becomes that part's suffix.
            if (items.Count > 0)
            {
                ((AffixedFormulaPart)items[items.Count - 1]).Suffix = Unquote(text);
            }
            else
            {
                items.Add(text.ToString());
            }
        }

        if (items.Count > 0)
        {
            parts = new IPtgFactory[items.Count];
            for (int index = 0; index < parts.Length; index++)
            {
                if (items[index] is string)
                {
                    string pattern = (string)items[index];
                    char[] chars = pattern.ToCharArray();
                    // Hour case is settled only now because an AM/PM marker may follow the hours.
                    // With any marker in the format, 'H' becomes 'h'; otherwise 'h' becomes 'H'.
                    if (HasFlag(AmPmFlag))
                    {
                        if (ValueWriterBase.ReplaceChar(chars, 0, chars.Length, 'H', 'h'))
                        {
                            pattern = new string(chars);
                        }
                    }
                    else if (ValueWriterBase.ReplaceChar(chars, 0, chars.Length, 'h', 'H'))
                    {
                        pattern = new string(chars);
                    }
                    parts[index] = new DateTimeFormatter2(context, pattern, false);
                    hasDateTime = true;
                }
                else
                {
                    parts[index] = (IPtgFactory)items[index];
                    // For token parts, hasDateTime is taken from the first DateTime-level part met
                    // while it is still false.
                    if (!hasDateTime && parts[index].Parser() == ProtectionLevel.DateTime)
                    {
                        hasDateTime = ((DateTimeFormatter)parts[index]).UsesSerialDates;
                    }
                }
            }
        }

        if (indexes.Count > 0)
        {
            columnIndexes = new int[indexes.Count];
            for (int index = 0; index < columnIndexes.Length; index++)
            {
                columnIndexes[index] = (int)indexes[index];
            }
        }

        // roundingLimit keeps AddMilliseconds in FormatDateTime below DateTime.MaxValue. With a
        // zero step it is left unset, and FormatDateTime then never reads it.
        if (roundingMilliseconds > 0)
        {
            roundingLimit = DateTime.MaxValue.AddMilliseconds(-roundingMilliseconds);
        }
    }

    /// <summary>
    /// Flushes the pending buffer before appending part. A date run becomes a string item, a number
    /// run becomes a CellFormatWriter, and plain text becomes the part's unquoted prefix. The flags
    /// belong to the caller, which clears them afterwards.
    /// </summary>
    private void AddPart(ArrayList items, ArrayList indexes, StringBuilder text, bool inDatePattern, bool inNumberPattern, AffixedFormulaPart part)
    {
        if (inDatePattern)
        {
            items.Add(text.ToString());
            text.Length = 0;
        }
        else if (inNumberPattern)
        {
            AddNumberPart(items, indexes, text);
        }
        else if (text.Length > 0)
        {
            part.Prefix = Unquote(text);
        }
        items.Add(part);
    }

    /// <summary>
    /// Builds a number part from the buffer and empties it, then appends every column index that
    /// part reports, in order, to indexes.
    /// </summary>
    private void AddNumberPart(ArrayList items, ArrayList indexes, StringBuilder text)
    {
        CellFormatWriter part = new CellFormatWriter(context, text.ToString());
        text.Length = 0;
        items.Add(part);
        int[] partIndexes = part.GetColumnIndexes();
        for (int index = 0; index < partIndexes.Length; index++)
        {
            indexes.Add(partIndexes[index]);
        }
    }

    /// <summary>
    /// Removes double quotes and escaping backslashes but keeps the characters they protect.
    /// Tracing "ab"\c gives abc. A backslash skips the character after it, so a doubled backslash
    /// leaves one. An unclosed quote runs to the end. The buffer is emptied before returning, which
    /// callers rely on.
    /// </summary>
    private string Unquote(StringBuilder text)
    {
        int index = 0;
        while (index < text.Length)
        {
            char current = text[index];
            if (current == '"')
            {
                text.Remove(index, 1);
                while (index < text.Length)
                {
                    if (text[index] == '"')
                    {
                        text.Remove(index, 1);
                        index--;
                        break;
                    }
                    index++;
                }
            }
            else if (current == '\\')
            {
                text.Remove(index, 1);
            }
            index++;
        }
        string result = text.ToString();
        text.Length = 0;
        return result;
    }

    /// <summary>
    /// True once any [h], [m] or [s] token has been parsed.
    /// </summary>
    public override bool IsElapsedSpan
    {
        get { return hasElapsedTime; }
    }

    /// <summary>
    /// True when a plain date pattern was parsed, or when a DateTime-level token part reports
    /// serial dates.
    /// </summary>
    public override bool UsesSerialDates
    {
        get { return hasDateTime; }
    }

    /// <summary>
    /// Marks this formatter as DateTime level, the level ParseFormat checks on its own parts.
    /// </summary>
    public override ProtectionLevel Parser()
    {
        return ProtectionLevel.DateTime;
    }

    /// <summary>
    /// Forwards the context to each parsed part in format order.
    /// </summary>
    public override void Register(FormatContext formatContext)
    {
        IPtgFactory[] items = parts;
        for (int index = 0; index < items.Length; index++)
        {
            items[index].Register(formatContext);
        }
    }
}
