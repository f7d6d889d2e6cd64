/*
 * Formats a number by letting an inner exponential formatter render it from a reduced pattern,
 * then inserting padding and literal text into the resulting characters. Parse splits the pattern:
 * ParseCharacter sends digit placeholders, separators and the decimal point to an output pattern
 * for the inner formatter and everything else to a literal buffer, while the builder records per
 * segment where templates go and how it may be padded. Format runs the inner formatter, then
 * FormatDigits gets segment boundaries from the subclass's ProcessText, pads segments and splices
 * in template text while recording marks in the buffer.
 */
using System;
using System.Text;

internal abstract class NumberPatternFormatter : ScaledNumberParser
{
    /// <summary>
    /// Read from a palette by LoadSeparators, both in Parse and in Accept, and written as literal
    /// text when '.' is handled as a literal.
    /// </summary>
    private char decimalSeparator;
    /// <summary>
    /// Stops the digit count during padding, and is written between inserted pad zeros.
    /// </summary>
    private char groupSeparator;
    /// <summary>
    /// Per group, how many formatted characters sit beside each template; Parse turns the builder's
    /// cumulative counts into these gaps.
    /// </summary>
    private int[][] segmentWidths;
    /// <summary>
    /// Per segment, whether its pads and templates are anchored to the segment's right end and laid
    /// out backwards, or to its left end.
    /// </summary>
    private bool[] fromRight;
    private int[] segmentLengths;
    /// <summary>
    /// Per group, the mark index a right-anchored group counts down from (it starts one below) and
    /// resumes at afterwards.
    /// </summary>
    private int[] markStarts;
    /// <summary>
    /// Handed to the buffer as flags before templates are spliced in, and exposed as Positions.
    /// </summary>
    private int[] codes;
    /// <summary>
    /// Per segment, null or one entry per optional pad; a negative entry n means limit -n-1 and
    /// yields a space, a non-negative entry is the limit itself and yields '0'.
    /// </summary>
    private int[][] padRanges;
    private int extraLength;
    /// <summary>
    /// Sum of all padRanges lengths, used to size the buffer for the padding pass.
    /// </summary>
    private int padCount;
    /// <summary>
    /// Segment boundaries into the formatted characters, one more than the groups; after a padding
    /// pass this field holds the shifted copy.
    /// </summary>
    private int[] offsets;
    /// <summary>
    /// Per segment, how many leading characters, such as a minus sign, come before its content.
    /// </summary>
    private int[] skips;

    /// <summary>
    /// FormatDigits fills only the first and last entries of starts and skipCounts before this
    /// call, then reads every entry and continues with the returned array.
    /// </summary>
    protected abstract char[] ProcessText(char[] chars, int[] starts, int[] skipCounts);

    /// <summary>
    /// Called once from Parse on the pattern with literal text reduced; the builder's contents
    /// afterwards become the group, width, pad and mark tables.
    /// </summary>
    protected abstract void ParsePattern(char[] chars, int start, int end, SegmentBuilder builder);

    internal NumberPatternFormatter(ColorParser context, string pattern) : base(context, pattern)
    {
    }

    protected ExponentialFormatter ExponentFormatter
    {
        get { return adfs; }
    }

    protected char DecimalSeparator
    {
        get { return decimalSeparator; }
    }

    internal override int[] Positions
    {
        get { return codes; }
    }

    internal override void Format(FormatContext context, double value, MarkedTextBuffer buffer)
    {
        adfs.Format(context, value, buffer);
        // Without template groups the inner formatter's characters are used unchanged.
        if (adft == null)
        {
            buffer.SetKindAndChars(ValueKind6.Number, buffer.Buffer);
            return;
        }
        FormatDigits(buffer.Buffer, context, buffer);
    }

    internal void FormatDigits(char[] chars, FormatContext context, MarkedTextBuffer buffer)
    {
        // A leading minus is skipped so padding and templates land after the sign.
        offsets[0] = 0;
        if (chars.Length > 0 && chars[0] == '-')
        {
            skips[0] = 1;
        }
        else
        {
            skips[0] = 0;
        }
        // The last boundary is the end of the text, with nothing skipped.
        offsets[offsets.Length - 1] = chars.Length;
        skips[offsets.Length - 1] = 0;
        chars = ProcessText(chars, offsets, skips);
        char[] result = null;
        int written = 0;
        int consumed = 0;

        // Padding pass: each segment with pad entries gets at most one run of pads, chosen from
        // how many characters it already has.
        if (padCount > 0)
        {
            int[] newOffsets = null;
            for (int segment = 0; segment < padRanges.Length; segment++)
            {
                int[] pads = padRanges[segment];
                if (pads == null)
                {
                    continue;
                }
                int segStart = offsets[segment] + skips[segment];
                int segEnd = offsets[segment + 1];
                int available = segEnd - segStart;
                // Right-anchored segments get their pads before the content.
                if (fromRight[segment])
                {
                    // Uses the highest index whose limit is at least the current length: entries
                    // [2,1,0] with content "5" pick index 1, so two '0' pads give "005". If no
                    // entry qualifies, the segment stays as is.
                    for (int last = pads.Length - 1; last > -1; last--)
                    {
                        int limit = pads[last];
                        if (limit < 0)
                        {
                            limit = -limit - 1;
                        }
                        if (limit < available)
                        {
                            continue;
                        }
                        if (result == null)
                        {
                            // Sized once for every pad of all segments, plus room for group
                            // separators among them when state.aaxh() is true.
                            result = new char[chars.Length + (state.aaxh() ? padCount + 1 + (padCount - 1) / 3 : padCount)];
                            Array.Copy(chars, 0, result, 0, segStart);
                            written = segStart;
                            // Shifts go into a copy because the loop keeps reading the old
                            // offsets, which index chars, not result.
                            newOffsets = new int[offsets.Length];
                            Array.Copy(offsets, 0, newOffsets, 0, offsets.Length);
                        }
                        else
                        {
                            // Carries over the text between the previous padded segment and this
                            // one.
                            Array.Copy(chars, consumed, result, written, segStart - consumed);
                            written += segStart - consumed;
                        }
                        consumed = segStart;
                        int separators = 0;
                        int digits = 0;
                        // Counts content digits up to the first group separator; reaching three
                        // means one separator is needed between pads and content, and the count
                        // drops back to 0.
                        if (state.aaxh())
                        {
                            for (int pos = consumed + digits; pos < segEnd; pos++)
                            {
                                if (chars[pos] == groupSeparator)
                                {
                                    break;
                                }
                                if (chars[pos] < '0' || chars[pos] > '9')
                                {
                                    continue;
                                }
                                digits++;
                                if (digits > 2)
                                {
                                    separators = 1;
                                    digits = 0;
                                    break;
                                }
                            }
                            // Example: content "5" with last 3 gives digits 1 and one separator,
                            // so the pads "00,00" make "00,005".
                            separators += (last + digits) / 3;
                        }
                        // Every later boundary moves by the pads plus separators inserted here.
                        for (int next = segment + 1; next < offsets.Length; next++)
                        {
                            newOffsets[next] += last + 1 + separators;
                        }
                        for (int k = 0; k <= last; k++)
                        {
                            result[written] = pads[k] < 0 ? ' ' : '0';
                            written++;
                            // A separator follows a pad when the pads after it plus the counted
                            // digits are a multiple of three; a space pad gets a space instead.
                            if (state.aaxh() && separators > 0 && (last - k + digits) % 3 == 0)
                            {
                                result[written] = pads[k] < 0 ? ' ' : groupSeparator;
                                written++;
                                separators--;
                            }
                        }
                        Array.Copy(chars, consumed, result, written, available);
                        consumed = segEnd;
                        written += available;
                        break;
                    }
                }
                else
                {
                    // Left-anchored segments get pads after the content, from the lowest index
                    // whose limit is at least the current length to the end: [0,1,2] with "5"
                    // picks index 1 and gives "500".
                    for (int first = 0; first < pads.Length; first++)
                    {
                        int limit = pads[first];
                        if (limit < 0)
                        {
                            limit = -limit - 1;
                        }
                        if (limit < available)
                        {
                            continue;
                        }
                        if (result == null)
                        {
                            result = new char[chars.Length + padCount];
                            Array.Copy(chars, 0, result, 0, segEnd);
                            written = segEnd;
                            newOffsets = new int[offsets.Length];
                            Array.Copy(offsets, 0, newOffsets, 0, offsets.Length);
                        }
                        else
                        {
                            int length = segEnd - consumed;
                            Array.Copy(chars, consumed, result, written, length);
                            written += length;
                        }
                        consumed = segEnd;
                        int added = pads.Length - first;
                        for (int next = segment + 1; next < offsets.Length; next++)
                        {
                            newOffsets[next] += added;
                        }
                        for (int k = first; k < pads.Length; k++)
                        {
                            result[written] = pads[k] < 0 ? ' ' : '0';
                            written++;
                        }
                        break;
                    }
                }
            }
            // Trims to the length actually written, since result was sized for every pad.
            if (result != null)
            {
                Array.Copy(chars, consumed, result, written, chars.Length - consumed);
                written += chars.Length - consumed;
                chars = new char[written];
                Array.Copy(result, 0, chars, 0, written);
                offsets = newOffsets;
            }
        }

        // Template pass: literal text is spliced into each group's characters and each template's
        // marks are recorded in the buffer.
        if (extraLength > 0 || codes != null)
        {
            result = new char[chars.Length + extraLength];
            if (codes != null)
            {
                buffer.SetFlags(codes);
            }
            int mark = 0;
            written = 0;
            consumed = 0;
            for (int group = 0; group < adft.Length; group++)
            {
                if (adft[group] == null)
                {
                    continue;
                }
                // Text before this group's content, including skipped characters, is copied as is.
                int segStart = offsets[group] + skips[group];
                int segEnd = offsets[group + 1];
                int length = segStart - consumed;
                if (length > 0)
                {
                    Array.Copy(chars, consumed, result, written, length);
                    consumed = segStart;
                    written += length;
                }
                // Right-anchored groups are built backwards from the group's end, each width slice
                // preceded by its template: "12345" with widths [2,2,1] becomes T0 12 T1 34 T2 5.
                if (fromRight[group])
                {
                    if (markStarts != null)
                    {
                        mark = markStarts[group] - 1;
                    }
                    written += segmentLengths[group] + segEnd - segStart;
                    consumed = segEnd;
                    for (int part = adft[group].Length - 1; part > -1; part--)
                    {
                        length = Math.Min(consumed - segStart, segmentWidths[group][part]);
                        if (length > 0)
                        {
                            written -= length;
                            consumed -= length;
                            Array.Copy(chars, consumed, result, written, length);
                        }
                        // Each template is formatted with a zero Double value, not the number
                        // being formatted.
                        MarkedTextBuffer piece = adft[group][part].Format(context, TypeCode.Double, 0d);
                        char[] text = piece.Buffer;
                        if (text != null)
                        {
                            written -= text.Length;
                            Array.Copy(text, 0, result, written, text.Length);
                        }
                        length = piece.Length;
                        // Marks are the template's own offsets moved to where its text now starts,
                        // assigned downward to match the backward layout.
                        for (int k = length - 1; k > -1; k--)
                        {
                            buffer.SetHighBits(mark, written + piece.GetHighBits(k));
                            mark--;
                        }
                    }
                    // Content left of the first template is copied ahead of it.
                    length = consumed - segStart;
                    if (length > 0)
                    {
                        written -= length;
                        consumed -= length;
                        Array.Copy(chars, consumed, result, written, length);
                    }
                    // Moves written back past everything just placed for this group.
                    written += segmentLengths[group] + segEnd - segStart;
                    consumed = segEnd;
                    if (markStarts != null)
                    {
                        mark = markStarts[group];
                    }
                }
                else
                {
                    // Left-anchored groups go forward: up to one width of content, then its
                    // template.
                    for (int part = 0; part < adft[group].Length; part++)
                    {
                        length = Math.Min(segEnd - consumed, segmentWidths[group][part]);
                        if (length > 0)
                        {
                            Array.Copy(chars, consumed, result, written, length);
                            written += length;
                            consumed += length;
                        }
                        MarkedTextBuffer piece = adft[group][part].Format(context, TypeCode.Double, 0d);
                        length = piece.Length;
                        for (int k = 0; k < length; k++)
                        {
                            buffer.SetHighBits(mark, written + piece.GetHighBits(k));
                            mark++;
                        }
                        char[] text = piece.Buffer;
                        if (text != null)
                        {
                            Array.Copy(text, 0, result, written, text.Length);
                            written += text.Length;
                        }
                    }
                }
            }
            // The rest after the last group is copied unchanged.
            Array.Copy(chars, consumed, result, written, chars.Length - consumed);
            chars = result;
        }
        buffer.SetKindAndChars(ValueKind6.Number, chars);
    }

    protected override void Parse(char[] chars, int start, int end)
    {
        // Separators are needed before parsing, because a literal '.' is written as the decimal
        // separator.
        LoadSeparators(Context.Palette);
        StringBuilder literal = new StringBuilder(end - start);
        // ParseSegments first reduces the raw pattern into literal; that text is parsed again with
        // the cleared buffer as the builder's input and output collecting the inner pattern.
        ParseSegments(chars, start, end, literal);
        chars = literal.ToString().ToCharArray();
        literal.Length = 0;
        start = 0;
        end = chars.Length;
        StringBuilder output = new StringBuilder(end - start);
        SegmentBuilder builder = new SegmentBuilder(Context, literal, output);
        ParsePattern(chars, start, end, builder);
        adft = builder.Groups;
        if (adft != null)
        {
            segmentWidths = builder.IntGroups;
            segmentLengths = builder.Lengths;
            extraLength = builder.Total;
            fromRight = builder.Flags;
            codes = builder.Codes;
            markStarts = builder.Positions;
            padRanges = builder.Ranges;
            // Builder widths are cumulative and each becomes the gap to its neighbour:
            // right-anchored [5,3,1] turns into [2,2,1], left-anchored [1,3,5] into [1,2,2].
            for (int segment = 0; segment < segmentWidths.Length; segment++)
            {
                int[] widths = segmentWidths[segment];
                if (widths == null)
                {
                    continue;
                }
                if (fromRight[segment])
                {
                    for (int k = 1; k < widths.Length; k++)
                    {
                        widths[k - 1] -= widths[k];
                    }
                }
                else
                {
                    for (int k = widths.Length - 1; k > 0; k--)
                    {
                        widths[k] -= widths[k - 1];
                    }
                }
            }
            if (padRanges != null)
            {
                padCount = 0;
                for (int segment = 0; segment < padRanges.Length; segment++)
                {
                    if (padRanges[segment] != null)
                    {
                        padCount += padRanges[segment].Length;
                    }
                }
            }
            // One boundary per group plus the end boundary.
            offsets = new int[adft.Length + 1];
            skips = new int[offsets.Length];
        }
        // Built even without groups, from the pattern with literal text removed.
        adfs = new ExponentialFormatter(Context, output.ToString());
    }

    /// <summary>
    /// Returns the index after whatever it consumed.
    /// </summary>
    protected int ParseCharacter(char[] chars, int index, int end, SegmentBuilder builder)
    {
        char current = chars[index];
        // Digits 1-9, '?', '[' and letters compare above '0'; '#', ',', '.' and '0' itself fall
        // through to the later checks.
        if (current > '0')
        {
            // '?' and '0' both become '#' in the inner pattern; the boundary flag records which
            // one it was.
            if (current == '?')
            {
                builder.AddBoundary(false);
                builder.FlushSegment();
                builder.OutputBuffer.Append('#');
                return index + 1;
            }
            if (current == '[')
            {
                return Context.ParseColorName(chars, index, end, builder.InputBuffer, false);
            }
            return ParseToken(chars, index, end, builder.InputBuffer);
        }
        if (current == '#')
        {
            builder.FlushSegment();
            builder.OutputBuffer.Append(chars[index]);
            return index + 1;
        }
        switch (current)
        {
            case ',':
                // When state.aaxg() is not negative, ',' is literal text; otherwise it reaches the
                // inner pattern only right after '#' or '0', with index 0 checked before reading
                // the previous character.
                if (state.aaxg() >= 0)
                {
                    builder.InputBuffer.Append(',');
                    return index + 1;
                }
                if (index <= 0)
                {
                    builder.InputBuffer.Append(',');
                    return index + 1;
                }
                char previous = chars[index - 1];
                if (previous != '#' && previous != '0')
                {
                    builder.InputBuffer.Append(',');
                    return index + 1;
                }
                builder.OutputBuffer.Append(',');
                return index + 1;
            case '.':
                // As literal text the palette's decimal separator is written; otherwise the group
                // is closed at the output length, which is also passed to state.aaxd before '.' is
                // emitted.
                if (state.aaxg() >= 0)
                {
                    builder.InputBuffer.Append(decimalSeparator);
                    return index + 1;
                }
                builder.CloseGroup(true, builder.OutputBuffer.Length);
                state.aaxd(builder.OutputBuffer.Length);
                builder.OutputBuffer.Append('.');
                return index + 1;
            case '0':
                builder.AddBoundary(true);
                builder.FlushSegment();
                builder.OutputBuffer.Append('#');
                return index + 1;
            default:
                return ParseToken(chars, index, end, builder.InputBuffer);
        }
    }

    protected void LoadSeparators(ColorPalette palette)
    {
        decimalSeparator = palette.mln().ahrx();
        groupSeparator = palette.mln().ahry();
    }

    /// <summary>
    /// Re-reads separators, so later formatting uses this palette's characters, and passes it to
    /// the inner formatter and each template.
    /// </summary>
    public override void Accept(ColorPalette palette)
    {
        LoadSeparators(palette);
        adfs.Accept(palette);
        if (adft == null)
        {
            return;
        }
        for (int group = 0; group < adft.Length; group++)
        {
            if (adft[group] == null)
            {
                continue;
            }
            MessageTemplate[] templates = adft[group];
            for (int k = 0; k < templates.Length; k++)
            {
                MessageTemplate template = templates[k];
                template.Accept(palette);
            }
        }
    }
}
