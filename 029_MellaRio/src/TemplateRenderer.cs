/*
 * Turns a date/time number format into an ordered list of part objects and renders a DateTime
 * through them. The parse method scans the preprocessed format, collects runs of date letters as
 * pattern strings, and builds dedicated parts for AM/PM markers, fractional seconds, five-M month
 * initials, bracketed elapsed units and fill/padding pairs. Loose literal text goes to the next
 * part or becomes the suffix of the last one. The parse results are stored in fields: parts in
 * ahsr, template positions in ahsu, a rounding offset in ahsv with its ceiling in ahsw, and flags
 * ahss and ahst. Rendering reads all of them.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Holds the parsed parts in ahsr and renders them in order, so the parse method has to fill ahsr
/// before rendering or palette visits.
/// </summary>
internal class TemplateRenderer : FormatterBase2 {

    internal TemplateRenderer (ColorParser parser, string format) : 
            base (parser, format) {
    }

    /// <summary>
    /// Returns the positions gathered from every fill/padding template during parsing; stays null
    /// when the format had none.
    /// </summary>
    internal override int[] Indices {
        get { return this.ahsu; }
    }

    /// <summary>
    /// Shifts the value by the rounding offset, lets the base formatter decide the kind, then
    /// builds the text by joining the output of each part in parse order.
    /// </summary>
    internal override MarkedTextBuffer __n5feceb66ffc86f38d952786c (FormatContext context, System.DateTime value, double number, bool markup) {
        MarkedTextBuffer result;

        // The shift is skipped when markup is off, when the offset is zero (three or more
        // fractional-second digits) or when the flag from the parameterless method is false.
        if (markup && this.ahsv != 0 && this.__n5feceb66ffc86f38d952786c ()) {
            // ahsw is DateTime.MaxValue minus the offset, so a value above it would throw
            // ArgumentOutOfRangeException from AddMilliseconds; such values are handed to the base
            // unshifted with markup kept on.
            if (value.CompareTo (this.ahsw) > 0) {
                result = base.__n5feceb66ffc86f38d952786c (context, value, number, markup);
                if (result.Kind () == ValueKind6.Composite)
                    result.SetTint (context.alwx ());
                return result;
            }
            // Adds half of the smallest unit shown, for example 500 ms with whole seconds or 50 ms
            // with tenths.
            value = value.AddMilliseconds ((double)this.ahsv);
        }
        // Markup is passed as false here, so the rest of the method runs for every value that was
        // not handled above.
        result = base.__n5feceb66ffc86f38d952786c (context, value, number, false);
        if (result.Kind () != ValueKind6.Composite)
            return result;
        // The flag array is only passed on when at least one fill/padding template recorded
        // positions.
        if (this.ahsu != null)
            result.SetFlags (this.ahsu);
        StringBuilder stringBuilder = new StringBuilder();
        int position = 0;
        // Each part renders the same shifted value, and its text is added in the order the parts
        // appeared in the format.
        for (int index = 0; index < this.ahsr.Length; ++index) {
            ValueKind6 kind = this.ahsr[index].GetKind ();
            // Non-template parts are cast to FormatterBase2, so every part that is not a Template
            // has to derive from it.
            if (kind != ValueKind6.Template) {
                MarkedTextBuffer part = ((FormatterBase2)this.ahsr[index]).__n5feceb66ffc86f38d952786c (context, value, number, false);
                stringBuilder.Append (part.Buffer());
                continue;
            }
            // Template parts are rendered with a fixed double zero and spliced in by the
            // four-argument overload, which returns the position the next template starts from.
            position = this.__n5feceb66ffc86f38d952786c (result, ((MessageTemplate)this.ahsr[index]).__n5feceb66ffc86f38d952786c (context, TypeCode.Double, (object)0d), stringBuilder, position);
        }
        // The Composite kind from the base is replaced by Text that holds the joined output.
        result.SetKindAndText (ValueKind6.Text, stringBuilder.ToString ());
        return result;
    }

    /// <summary>
    /// Parses the format between start and end. Each pending flag tracks what the text builder
    /// currently holds: date pattern letters or a fill/padding pair. Both are flushed before a
    /// different kind of content is added.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c (char[] format, int start, int end) {
        this.ahss = false;
        this.ahst = false;
        // 500 ms is the rounding offset for whole seconds; fractional-second parts can only lower
        // it.
        this.ahsv = 500;
        bool pendingPattern = false;
        bool pendingFill = false;
        ArrayList list1 = new ArrayList(3);
        ArrayList list2 = new ArrayList(3);
        StringBuilder stringBuilder = new StringBuilder (end - start);
        // euc copies the format range into the builder, and scanning then works on that copy
        // instead of on the caller's array.
        this.euc(format, start, end, stringBuilder);
        char[] chArray = stringBuilder.ToString().ToCharArray ();
        stringBuilder.Length = 0;
        int startIndex1 = 0;
        int length = chArray.Length;

        while (startIndex1 < length) {
            char c1 = chArray[startIndex1];
            switch (c1) {
                case 'G':
                case 'H':
                case 'd':
                case 'g':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    // A pending fill/padding pair is closed off as its own template before pattern
                    // letters start to collect.
                    if (pendingFill) {
                        this.AddTemplate(list1, list2, stringBuilder);
                        pendingFill = false;
                    }
                    pendingPattern = true;
                    stringBuilder.Append(chArray[startIndex1]);
                    ++startIndex1;
                    break;

                // A fill or padding marker takes the next character, if there is one, with it as
                // its argument, so the pair stays together in one template.
                case '*':
                case '_':
                    // Pattern letters collected so far are stored as a plain string part, which is
                    // later wrapped in a LocaleDateFormatter.
                    if (pendingPattern) {
                        list1.Add((object)stringBuilder.ToString());
                        stringBuilder.Length = 0;
                        pendingPattern = false;
                    }
                    pendingFill = true;
                    stringBuilder.Append(chArray[startIndex1]);
                    ++startIndex1;
                    if (startIndex1 < length) {
                        stringBuilder.Append(chArray[startIndex1]);
                        ++startIndex1;
                    }
                    break;

                case 'A':
                case 'a':
                    // At least two characters must follow the A or a before any of the three
                    // marker forms is checked; otherwise the character goes to ParseToken.
                    if (startIndex1 + 2 < chArray.Length) {
                        char next = chArray[startIndex1 + 1];
                        if (next == '/') {
                            if (chArray[startIndex1 + 2] == 'p' || chArray[startIndex1 + 2] == 'P') {
                                this.AddPart(list1, list2, stringBuilder, pendingPattern, pendingFill, new AmPmFormatter(this.Context, null, null, new string(chArray, startIndex1, 1), new string(chArray, startIndex1 + 2, 1)));
                                pendingPattern = false;
                                pendingFill = false;
                                startIndex1 += 3;
                                // Sets option 128 to record that an AM/PM marker is present; the
                                // hour-letter conversion after the scan reads it back.
                                this.__n5feceb66ffc86f38d952786c((short)128, true);
                                break;
                            }
                        }
                        else if (next == 'M' || next == 'm') {
                            // Needs A or a, then M, a slash, P and M in any case, five characters
                            // in all, for example "AM/PM" or "am/pm".
                            if (chArray[startIndex1 + 2] == '/' && startIndex1 + 4 < chArray.Length
                                && (chArray[startIndex1 + 3] == 'p' || chArray[startIndex1 + 3] == 'P')
                                && (chArray[startIndex1 + 4] == 'm' || chArray[startIndex1 + 4] == 'M')) {
                                this.AddPart(list1, list2, stringBuilder, pendingPattern, pendingFill, new AmPmFormatter(this.Context, null, null, new string(chArray, startIndex1, 2), new string(chArray, startIndex1 + 3, 2)));
                                pendingPattern = false;
                                pendingFill = false;
                                this.__n5feceb66ffc86f38d952786c((short)128, true);
                                startIndex1 += 5;
                                break;
                            }
                        }
                        else if (next == 'A' || next == 'a') {
                            int nameEnd = startIndex1 + 2;
                            while (nameEnd < chArray.Length && (chArray[nameEnd] == 'A' || chArray[nameEnd] == 'a'))
                                ++nameEnd;
                            // Three letters give a FormatSectionWriter created with false, and
                            // four or more give one created with true; "aa" alone falls through to
                            // ParseToken.
                            if (nameEnd - startIndex1 > 2) {
                                this.AddPart(list1, list2, stringBuilder, pendingPattern, pendingFill, new FormatSectionWriter(this.Context, null, null, nameEnd - startIndex1 > 3));
                                pendingPattern = false;
                                pendingFill = false;
                                startIndex1 = nameEnd;
                                break;
                            }
                        }
                    }
                    // Reached when no A/P, AM/PM or long A-run form matched.
                    startIndex1 = this.ParseToken(chArray, startIndex1, chArray.Length, stringBuilder);
                    break;

                case '.':
                    // A dot counts as a fraction separator only right after an s; "ss.00" gives
                    // two digits, and "ss." with no zeros keeps the dot as literal text.
                    if (startIndex1 > 0 && chArray[startIndex1 - 1] == 's') {
                        ++startIndex1;
                        int digitsStart = startIndex1;
                        while (startIndex1 < length && chArray[startIndex1] == '0')
                            ++startIndex1;
                        if (startIndex1 > digitsStart) {
                            int digits = startIndex1 - digitsStart;
                            this.AddPart(list1, list2, stringBuilder, pendingPattern, pendingFill, new FractionalSecondsFormatter(this.Context, null, null, digits));
                            pendingPattern = false;
                            pendingFill = false;
                            // The offset becomes half of the last shown digit: one digit (tenths)
                            // gives 50 ms, two give 5 ms, and three or more turn rounding off.
                            if (digits == 1)
                                this.ahsv = Math.Min(50, this.ahsv);
                            else if (digits == 2)
                                this.ahsv = Math.Min(5, this.ahsv);
                            else
                                this.ahsv = 0;
                        }
                        else
                            stringBuilder.Append('.');
                    }
                    else {
                        stringBuilder.Append('.');
                        ++startIndex1;
                    }
                    break;

                case 'M':
                    int monthStart = startIndex1;
                    ++startIndex1;
                    while (startIndex1 < length && chArray[startIndex1] == 'M')
                        ++startIndex1;
                    // Exactly five M's make a month-initial part; any other run length is kept as
                    // pattern letters, for example MMM for a month name.
                    if (startIndex1 - monthStart == 5) {
                        this.AddPart(list1, list2, stringBuilder, pendingPattern, pendingFill, new MonthInitialFormatter(this.Context, null, null));
                        pendingPattern = false;
                        pendingFill = false;
                    }
                    else {
                        if (pendingFill) {
                            this.AddTemplate(list1, list2, stringBuilder);
                            pendingFill = false;
                        }
                        pendingPattern = true;
                        for (; monthStart < startIndex1; ++monthStart)
                            stringBuilder.Append('M');
                    }
                    break;

                case '[':
                    // Only H, M or S right after the bracket, in either case, start an elapsed
                    // unit; anything else goes to ParseColorName.
                    if (startIndex1 + 1 < length) {
                        int elapsedKind = -1;
                        char unit = chArray[startIndex1 + 1];
                        if (unit == 'H' || unit == 'h')
                            elapsedKind = 0;
                        else if (unit == 'M' || unit == 'm')
                            elapsedKind = 1;
                        else if (unit == 'S' || unit == 's')
                            elapsedKind = 2;
                        if (elapsedKind > -1) {
                            this.ahss = true;
                            startIndex1 += 2;
                            int elapsedStart = startIndex1;
                            while (startIndex1 < length && chArray[startIndex1] != ']')
                                ++startIndex1;
                            // Steps past the closing bracket, so the count below is the number of
                            // unit letters: "[hh]" gives 2 and "[h]" gives 1.
                            ++startIndex1;
                            this.AddPart(list1, list2, stringBuilder, pendingPattern, pendingFill, new DurationFormatter(this.Context, null, null, elapsedKind, startIndex1 - elapsedStart));
                            pendingPattern = false;
                            pendingFill = false;
                            break;
                        }
                    }
                    // ParseColorName gets the bracket and returns the index to continue scanning
                    // from.
                    startIndex1 = this.Context.ParseColorName(chArray, startIndex1, length, stringBuilder, false);
                    break;

                // The two-character AM marker starts with this character and continues with
                // AmMarkers[1], followed by a slash and the two PmMarkers characters; five
                // characters are consumed in all. Otherwise the character is kept as literal text.
                case '\u4E0A':
                    if (startIndex1 + 4 < chArray.Length
                        && chArray[startIndex1 + 1] == SpreadsheetConstants.AmMarkers[1]
                        && chArray[startIndex1 + 2] == '/'
                        && chArray[startIndex1 + 3] == SpreadsheetConstants.PmMarkers[0]
                        && chArray[startIndex1 + 4] == SpreadsheetConstants.PmMarkers[1]) {
                        this.AddPart(list1, list2, stringBuilder, pendingPattern, pendingFill, new AmPmFormatter(this.Context, null, null, new string(chArray, startIndex1, 2), new string(chArray, startIndex1 + 3, 2)));
                        pendingPattern = false;
                        pendingFill = false;
                        this.__n5feceb66ffc86f38d952786c((short)128, true);
                        startIndex1 += 5;
                    }
                    else {
                        stringBuilder.Append(chArray[startIndex1]);
                        ++startIndex1;
                    }
                    break;

                default:
                    startIndex1 = this.ParseToken(chArray, startIndex1, length, stringBuilder);
                    break;
            }
        }

        // Whatever is still pending at the end of the format is flushed in the same order of
        // precedence that AddPart uses.
        if (pendingPattern) {
            list1.Add((object)stringBuilder.ToString());
        }
        else if (pendingFill) {
            this.AddTemplate(list1, list2, stringBuilder);
            pendingFill = false;
        }
        else if (stringBuilder.Length > 0) {
            // Trailing literal text becomes the suffix of the last part after it is unescaped;
            // with no parts it is stored as a pattern string.
            if (list1.Count > 0)
                ((PrefixSuffixFormatter)list1[list1.Count - 1]).SetSuffix(this.Unescape(stringBuilder));
            else
                list1.Add((object)stringBuilder.ToString());
        }

        if (list1.Count > 0) {
            this.ahsr = new ExpressionEvaluator[list1.Count];
            for (int index = 0; index < this.ahsr.Length; ++index) {
                if (list1[index] is string) {
                    string pattern = (string)list1[index];
                    char[] patternChars = pattern.ToCharArray();
                    // Option 128 decides the direction: the helper is called with H then h when an
                    // AM/PM marker was seen, and with h then H otherwise. The pattern is rebuilt
                    // only when the helper returns true.
                    if (this.__n5feceb66ffc86f38d952786c((short)128)) {
                        if (FormatParserBase.__n5feceb66ffc86f38d952786c(patternChars, 0, patternChars.Length, 'H', 'h'))
                            pattern = new string(patternChars);
                    }
                    else if (FormatParserBase.__n5feceb66ffc86f38d952786c(patternChars, 0, patternChars.Length, 'h', 'H'))
                        pattern = new string(patternChars);
                    this.ahsr[index] = new LocaleDateFormatter(this.Context, pattern, false);
                    // Any pattern string part sets ahst; for other parts, ahst is taken from a
                    // Text-kind part's own flag, and only until it becomes true.
                    this.ahst = true;
                }
                else {
                    this.ahsr[index] = (ExpressionEvaluator)list1[index];
                    if (!this.ahst && this.ahsr[index].GetKind() == ValueKind6.Text)
                        this.ahst = ((FormatterBase2)this.ahsr[index]).__n5feceb66ffc86f38d952786c();
                }
            }
        }

        // The boxed positions from every template are copied into an int array in the order they
        // were collected.
        if (list2.Count > 0) {
            this.ahsu = new int [list2.Count];
            for (int index = 0; index < this.ahsu.Length; ++index)
                this.ahsu[index] = (int)list2[index];
        }

        // With an offset of zero, ahsw is not recomputed, and the render method never reads it in
        // that case.
        if (this.ahsv > 0)
            this.ahsw = DateTime.MaxValue.AddMilliseconds((double)-this.ahsv);
    }

    /// <summary>
    /// Flushes pending content first: pattern letters become a string part and a fill pair becomes
    /// a template. Only when neither is pending is the literal text unescaped and passed to the new
    /// part. The caller has to reset its own pending flags afterwards, because the flags are passed
    /// by value.
    /// </summary>
    private void AddPart(ArrayList parts, ArrayList positions, StringBuilder text, bool pendingPattern, bool pendingFill, PrefixSuffixFormatter part) {
        if (pendingPattern) {
            parts.Add((object)text.ToString());
            text.Length = 0;
        }
        else if (pendingFill)
            this.AddTemplate(parts, positions, text);
        else if (text.Length > 0)
            part.__n5feceb66ffc86f38d952786c(this.Unescape(text));
        parts.Add((object)part);
    }

    /// <summary>
    /// Wraps the builder text in a MessageTemplate, clears the builder and adds the template's
    /// positions to the list that later fills ahsu.
    /// </summary>
    private void AddTemplate(ArrayList parts, ArrayList positions, StringBuilder text) {
        MessageTemplate template = new MessageTemplate(this.Context, text.ToString());
        text.Length = 0;
        parts.Add((object)template);
        foreach (int num in template.Positions)
            positions.Add((object)num);
    }

    /// <summary>
    /// Removes quote pairs but keeps the text between them, and removes a backslash while keeping
    /// the character after it. For example, "ab"c becomes abc, and \"x becomes "x. The builder is
    /// cleared before returning.
    /// </summary>
    private string Unescape (StringBuilder text) {
        for (int startIndex = 0; startIndex < text.Length; ++startIndex) {
            char ch = text[startIndex];
            // Inside quotes, backslashes are kept as they are. An unclosed quote keeps the rest of
            // the text.
            if (ch == '"') {
                text.Remove(startIndex, 1);
                while (startIndex < text.Length) {
                    if (text[startIndex] == '"') {
                        text.Remove(startIndex, 1);
                        // Steps back once so that the for loop's increment lands on the character
                        // that followed the closing quote.
                        --startIndex;
                        break;
                    }
                    ++startIndex;
                }
            }
            else if (ch == '\\') {
                // After the removal, the escaped character sits at this index and is skipped by
                // the loop increment, so it stays literal.
                text.Remove(startIndex, 1);
            }
        }
        string str = text.ToString();
        text.Length = 0;
        return str;
    }

    /// <summary>
    /// True only when the format contained a bracketed elapsed unit such as [h].
    /// </summary>
    public override bool IsComplete {
        get { return this.ahss; }
    }

    /// <summary>
    /// Returns ahst as set at the end of parsing. The render method reads it to decide whether to
    /// shift the value.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c () {
        return this.ahst;
    }

    /// <summary>
    /// This formatter always reports Text.
    /// </summary>
    public override ValueKind6 __n4e07408562bedb8b60ce05c1 {
        get { return ValueKind6.Text; }
    }

    /// <summary>
    /// Passes the palette to every parsed part in order.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(ColorPalette palette) {
        foreach (ExpressionEvaluator im in this.ahsr)
            im.Accept(palette);
    }
}
