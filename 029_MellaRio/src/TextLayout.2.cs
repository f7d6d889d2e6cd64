/*
 * Lays out one line of styled text for a cell. FindBreak scans the segments' characters and sums
 * their widths to find where the line must break. The constructor then removes the pieces that fit
 * from the front of the caller's segment list, records each one as a NodeOffset in Lines, and
 * leaves the rest of the list for a later line. Offset holds the largest font descent seen so far,
 * and the Size returned by FindBreak sets TotalHeight. MeasureWidth gives an average digit width,
 * which FindBreak uses as its side margins.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class TextLayout
{
    /// <summary>
    /// Computed once when the type loads; FindBreak measures its height for every segment and
    /// strips it from each segment's text before measuring characters.
    /// </summary>
    private static readonly string HiddenText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 3);

    /// <summary>
    /// Holds NodeOffset entries in left-to-right order, each with its start position and measured
    /// width and extent.
    /// </summary>
    internal ArrayList Lines;
    internal float Spacing;
    internal float TotalWidth;
    internal float TotalHeight;
    internal float Leading;
    /// <summary>
    /// Starts at zero, rises to the largest descent passed to UpdateOffset, and then gets a
    /// centring adjustment at the end of the constructor.
    /// </summary>
    internal float Offset;
    internal SizeF Size;
    internal float Indent;

    /// <summary>
    /// The point size is scaled by scale[1], kept at 1 or more and cut to 80% for sub- and
    /// superscript; for example, 10 pt at scale 1.5 gives 15, and 12 when subscript.
    /// </summary>
    private TextElement2 CreateTextElement(SplitSegment segment, double[] scale)
    {
        float size = Math.Max(1f, segment.Owner.FontSizePoints() * (float)scale[1]);
        if (segment.Owner.IsSubscript || segment.Owner.IsSuperscript)
        {
            size *= 0.8f;
        }
        FontCache descriptor = FontCache.GetCached(segment.Owner.FontName(), size, segment.Owner.Style());
        return new TextElement2(descriptor.ToDescriptor(), Color.Black, new PointF(0f, 0f), segment.Text, segment.Owner.IsSuperscript, segment.Owner.IsSubscript);
    }

    internal static float ScaleValue(float value, double[] scale)
    {
        return value;
    }

    /// <summary>
    /// Changes the caller's segments list, and may set or rewrite a segment's Owner. Whatever is
    /// laid out on this line is removed from the front, so an empty list afterwards means all text
    /// was used.
    /// </summary>
    internal TextLayout(ArrayList segments, bool keepLeadingSpace, float maxWidth, Alignment7 alignment, CellRange6 cell, double[] scale, float availableHeight)
    {
        FontFormat defaultFormat = cell.Parent().ChildShapes();
        Lines = new ArrayList();
        int segmentCount = -1;
        int breakIndex = -1;
        Size = default(SizeF);
        TextMetrics metrics = null;
        float ascent = 0f;
        bool fits = FindBreak(defaultFormat, maxWidth, segments, keepLeadingSpace, cell.Parent().Rotation() == 255, out segmentCount, out breakIndex, out Size, out ascent, availableHeight);
        float position = 0f;
        float width = 0f;
        float extent = 0f;

        // Splitting needs a break from FindBreak and also a shadow flag, justify kind or category,
        // or rotation 255, which FindBreak treats as stacked text; otherwise every segment goes on
        // this one line.
        bool splitLine = fits && breakIndex >= 0 && segmentCount >= 0
            && (cell.Parent().HasShadow()
                || cell.Parent().Kind() == Alignment7.Justify
                || cell.Parent().Category() == Alignment7.Justify
                || cell.Parent().Rotation() == 255);

        if (!splitLine)
        {
            for (int index = 0; index < segments.Count; index++)
            {
                SplitSegment segment = (SplitSegment)segments[index];
                if (segment.Owner == null)
                {
                    segment.Owner = defaultFormat;
                }
                metrics = FontRegistry.GetFont(segment.Owner.FontName(), segment.Owner.Style(), false);
                // If the registry falls back to another family, the owner's font name is
                // rewritten; that owner may be defaultFormat, which other segments share.
                if (!metrics.FamilyName().Contains(segment.Owner.FontName()))
                {
                    segment.Owner.FontName(metrics.FamilyName());
                }
                float size = ScaleValue((float)segment.Owner.FontSizePoints(), scale);
                UpdateOffset(metrics, size);
                MeasureSegment(metrics, segment.Text, segment.Owner, size, out width, out extent);
                Lines.Add(new NodeOffset(segment, position, width, extent));
                // Here the advance is the mean of the measured width and the scaled string width,
                // while the split branch below advances by width alone.
                position += (width + extent) / 2f;
            }
            segments.RemoveRange(0, segments.Count);
        }
        else
        {
            // segmentCount is the index of the segment holding the break, so the segments before
            // it are taken whole, always from index 0 because each is removed in turn.
            for (int index = 0; index < segmentCount; index++)
            {
                SplitSegment segment = (SplitSegment)segments[0];
                if (cell.Parent().HasShadow())
                {
                    // With one whole segment and keepLeadingSpace set, index 0 is also the last,
                    // so only its end is trimmed; without keepLeadingSpace only its start is.
                    if (index == 0 && !keepLeadingSpace)
                    {
                        if (cell.Parent().Category() != Alignment7.Distributed)
                        {
                            segment.Text = segment.Text.TrimStart();
                        }
                    }
                    else if (index == segmentCount - 1)
                    {
                        segment.Text = segment.Text.TrimEnd();
                    }
                }
                // Pieces that trim to nothing are still removed but add no entry to Lines.
                if (segment.Text != null && segment.Text.Length > 0)
                {
                    metrics = FontRegistry.GetFont(segment.Owner.FontName(), segment.Owner.Style(), false);
                    float size = ScaleValue((float)segment.Owner.FontSizePoints(), scale);
                    UpdateOffset(metrics, size);
                    MeasureSegment(metrics, segment.Text, segment.Owner, size, out width, out extent);
                    Lines.Add(new NodeOffset(segment, position, width, extent));
                    position += width;
                }
                segments.RemoveAt(0);
            }

            // segments[0] is now the segment with the break, which FindBreak placed within the
            // list.
            SplitSegment current = (SplitSegment)segments[0];
            if (current.Text == null || current.Text.Length <= 0)
            {
                segments.RemoveAt(0);
            }
            else if (breakIndex == int.MaxValue)
            {
                metrics = FontRegistry.GetFont(current.Owner.FontName(), current.Owner.Style(), false);
                float size = ScaleValue((float)current.Owner.FontSizePoints(), scale);
                UpdateOffset(metrics, size);
                current.Text = current.Text.TrimEnd();
                MeasureSegment(metrics, current.Text, current.Owner, size, out width, out extent);
                position += width;
                segments.RemoveAt(0);
            }
            else
            {
                // For text "hello world" with breakIndex 6, the head becomes "hello" and "world"
                // stays at the front of the list for the next line.
                SplitSegment head = new SplitSegment();
                head.Text = current.Text.Substring(0, breakIndex);
                current.Text = current.Text.Substring(breakIndex);
                current.Text = current.Text.TrimStart();
                head.Owner = current.Owner;
                head.Text = head.Text.TrimEnd();
                // If the break falls at the text's end, as when FindBreak steps back to the
                // previous segment and passes its full length, the remainder is empty and is
                // dropped.
                if (current.Text.Length == 0)
                {
                    segments.Remove(current);
                }
                if (head.Text.Length != 0)
                {
                    metrics = FontRegistry.GetFont(head.Owner.FontName(), head.Owner.Style(), false);
                    float size = ScaleValue((float)current.Owner.FontSizePoints(), scale);
                    UpdateOffset(metrics, size);
                    MeasureSegment(metrics, head.Text, head.Owner, size, out width, out extent);
                    Lines.Add(new NodeOffset(head, position, width, extent));
                    position += width;
                }
            }
        }

        // Size.Height is in 96-DPI pixels; multiplying by 72/96 gives points, so 20 px at scale 1
        // gives 15.
        TotalHeight = Size.Height * 72f / 96f * (float)scale[1];
        TotalWidth = position * (float)scale[0];
        // Dividing by 1.33333 also turns pixels into points; the line is shifted by half the gap
        // between that height and the tallest ascent, so 20 px with ascent 11 adds 2.
        Offset += (Size.Height / 1.33333f - ascent) / 2f;
    }

    /// <summary>
    /// Keeps Offset at the largest scaled descent over every measured piece; the value never
    /// decreases within one layout.
    /// </summary>
    private void UpdateOffset(TextMetrics metrics, float size)
    {
        float descent = metrics.ScaleDescent(size);
        if (Offset < descent)
        {
            Offset = descent;
        }
    }

    /// <summary>
    /// Uses the same 0.6 factor for sub- and superscript that FindBreak applies to each character,
    /// so both see the same widths.
    /// </summary>
    private static void MeasureSegment(TextMetrics metrics, string text, FontFormat format, float size, out float width, out float extent)
    {
        width = metrics.MeasureString(text, size);
        extent = metrics.ScaleStringWidth(text, size);
        if (format.IsSuperscript || format.IsSubscript)
        {
            width *= 0.6f;
            extent *= 0.6f;
        }
    }

    /// <summary>
    /// Converts the point size to a pixel height at 96 DPI through twips, rounding half up: 11 pt
    /// gives (21120 + 720) / 1440 = 15. It then measures the glyphs '0' to '9' and takes their mean
    /// rounded up, then a quarter of that, also rounded up: ten widths of 8 give a mean of 8 and a
    /// result of 2.
    /// </summary>
    public static int MeasureWidth(string fontName, int fontSize, FontStyle style)
    {
        int dpi = 96;
        int height = (fontSize * 20 * dpi + 720) / 1440;
        height = -height;
        int[] digitWidths = new int[10];
        TextMetrics metrics = FontRegistry.GetFont(fontName, style, false);
        for (int digit = '0'; digit < '9' + 1; digit++)
        {
            GlyphInfo glyph = metrics.ComputeGlyphMetrics(Math.Abs(height), (char)digit, fontSize);
            digitWidths[digit - '0'] = glyph.Width;
        }

        int total = 0;
        for (int index = 0; index < 10; index++)
        {
            total += digitWidths[index];
        }
        int average = (total + 9) / 10;
        return (average + 3) / 4;
    }

    /// <summary>
    /// Returns true with the break segment's index in segmentIndex and the split position in
    /// charIndex. Returns false when all text fits, with size holding the total width, or when not
    /// even the first character fits. A break after '-', '/' or space is preferred to a break
    /// inside a word.
    /// </summary>
    private bool FindBreak(FontFormat defaultFormat, float maxWidth, ArrayList segments, bool keepLeadingSpace, bool stacked, out int segmentIndex, out int charIndex, out SizeF size, out float ascent, float availableHeight)
    {
        float width = 0f;
        float height = 0f;
        int charCount = -1;
        int breakChar = -1;
        int breakSegment = -1;
        int breakCount = -1;
        float breakWidth = 0f;
        charIndex = -1;
        segmentIndex = -1;
        size = default(SizeF);
        ascent = 0f;
        int leftMargin = 1;
        int rightMargin = 1;

        if (segments.Count > 0)
        {
            SplitSegment first = (SplitSegment)segments[0];
            if (first.Owner == null)
            {
                first.Owner = defaultFormat;
            }
            // Both margins come from the first segment's font only; the right margin is one unit
            // wider.
            leftMargin = MeasureWidth(first.Owner.FontName(), first.Owner.FontSizePoints(), first.Owner.Style());
            rightMargin = MeasureWidth(first.Owner.FontName(), first.Owner.FontSizePoints(), first.Owner.Style()) + 1;
        }

        for (int index = 0; index < segments.Count; index++)
        {
            SplitSegment segment = (SplitSegment)segments[index];
            segmentIndex++;
            if (segment.Owner == null)
            {
                segment.Owner = defaultFormat;
            }
            TextMetrics metrics = FontRegistry.GetFont(segment.Owner.FontName(), segment.Owner.Style(), false);
            float cellSize = metrics.ScaleCellSize((float)segment.Owner.FontSizePoints());
            if (ascent < cellSize)
            {
                ascent = cellSize;
            }
            System.Drawing.Size textSize = TextMetrics.MeasureTextSize(segment.Owner.FontName(), segment.Owner.FontSizePoints(), HiddenText, segment.Owner.Style());
            float textHeight = textSize.Height;
            if (height < textHeight)
            {
                height = textHeight;
            }
            // A line-break segment ends the line at once: charIndex 0 at that segment, with a
            // width of 1 and the tallest height seen so far.
            if (segment.Mode == ItemKind.LineBreak)
            {
                size.Width = 1f;
                size.Height = height;
                charIndex = 0;
                return true;
            }

            segment.Text = segment.Text.Replace(HiddenText, "");
            for (int position = 0; position < segment.Text.Length; position++)
            {
                charCount++;
                char character = segment.Text[position];
                float charWidth = metrics.MeasureChar(character, (float)segment.Owner.FontSizePoints());
                if (segment.Owner.IsSubscript || segment.Owner.IsSuperscript)
                {
                    charWidth *= 0.6f;
                }
                // Stacked text records no break points, so each line breaks after one character.
                if (!stacked && (character == '-' || character == '/' || character == ' '))
                {
                    breakSegment = segmentIndex;
                    breakChar = position;
                    breakWidth = width;
                    breakCount = charCount;
                }

                bool stop = false;
                // Overflow means the next character passes the width between the margins, or, in
                // stacked mode, any character after the first.
                if (width + charWidth > maxWidth - leftMargin - rightMargin || (stacked && charCount > 0))
                {
                    if (position != segment.Text.Length - 1)
                    {
                        stop = true;
                    }
                    else if (availableHeight >= height * 2f)
                    {
                        stop = true;
                    }
                    else
                    {
                        stop = !(width + charWidth <= maxWidth);
                    }
                }

                if (stop)
                {
                    // A stop on a segment's first character breaks before that segment, so the
                    // previous segment is taken whole with charIndex set to its length; with no
                    // previous segment nothing fits and false is returned.
                    if (position == 0)
                    {
                        segmentIndex--;
                        if (segmentIndex >= 0)
                        {
                            charIndex = ((SplitSegment)segments[segmentIndex]).Text.Length;
                            size.Width = width;
                            size.Height = height;
                            return true;
                        }
                        charIndex = 0;
                        size.Width = width;
                        size.Height = height;
                        return false;
                    }
                    // The last break point wins, even one in an earlier segment, and its width is
                    // the width recorded when it was found; charIndex one past it keeps the break
                    // character on this line for trimming.
                    if (breakCount >= 0)
                    {
                        segmentIndex = breakSegment;
                        charIndex = breakChar + 1;
                        size.Width = breakWidth;
                        size.Height = height;
                        return true;
                    }
                    if (segmentIndex > 0 && segments.Count < 2)
                    {
                        segmentIndex--;
                        charIndex = int.MaxValue;
                        size.Width = width;
                        size.Height = height;
                        return true;
                    }
                    // With no break point, the word is cut at the character that overflowed.
                    if (segmentIndex >= 0)
                    {
                        charIndex = position;
                    }
                    size.Width = width;
                    size.Height = height;
                    return true;
                }

                width += charWidth;
            }
        }

        // The whole list fit, so the caller lays out every segment on one line.
        size.Width = width;
        size.Height = height;
        return false;
    }
}
