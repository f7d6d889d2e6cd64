/*
 * Breaks a string into width-limited lines and measures text for a rendering layout, returning the
 * lines, their combined size and any text left over. A LayoutText call stores its arguments in
 * fields through Initialize, lets LayoutLines walk the text one hard line at a time, and then
 * clears the fields again in Release. The LayoutText calls therefore share that state and cannot
 * overlap. Each hard line goes through LayoutLine, which wraps it word by word against the layout
 * width and around floating shapes found through the Spacing context. AddLines then keeps only the
 * lines that fit the layout height, and TrimLine removes whitespace from their edges before Finish
 * fills in the final box.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using WelriTec.Interface;
using WelriTec.Fields;
using Spire.Layouting;
using WelriTec.Documents;

internal class TextLayouter
{
    /// <summary>
    /// Full text of the current layout call. Finish cuts the remainder from it, and Release sets it
    /// to null.
    /// </summary>
    private string text;
    private Font font;
    /// <summary>
    /// When set, this is used ahead of the GDI font for measuring and for line height. Only the
    /// metrics overload of Initialize assigns it.
    /// </summary>
    private FontMetrics fontMetrics;
    private StringFormat stringFormat;
    private SizeF layoutSize;
    /// <summary>
    /// Reads hard lines out of the text. It is shared by LayoutLines and Finish, and its position
    /// shows where layout stopped.
    /// </summary>
    private TextCursor cursor;
    private Graphics graphics;
    /// <summary>
    /// Supplies the current layout area, the page layout used to find shapes, and helpers for
    /// measuring and character spacing.
    /// </summary>
    private LayoutContext context;
    /// <summary>
    /// When true, a zero width is not re-measured, and text no longer breaks early at a shape that
    /// runs past the area's right edge.
    /// </summary>
    private bool showSpacing;
    /// <summary>
    /// When this is a TextRange, its character format changes measured widths through scale, caps
    /// and spacing.
    /// </summary>
    private IRenderSurface owner;
    /// <summary>
    /// The three patterns are tested only by ContainsBreakOpportunity, and a match on any one
    /// counts as a break opportunity.
    /// </summary>
    private Regex breakPattern1;
    private Regex breakPattern2;
    private Regex breakPattern3;

    internal LayoutContext Spacing
    {
        get { return context; }
        set { context = value; }
    }

    internal bool ShowSpacing
    {
        set { showSpacing = value; }
    }

    internal IRenderSurface Owner
    {
        set { owner = value; }
    }

    public TextLayouter()
    {
        breakPattern1 = new Regex(WelriTec.BookmarkStart.b("ᜀ", 9));
        breakPattern2 = new Regex(WelriTec.BookmarkStart.b("ᜁ", 9));
        breakPattern3 = new Regex(WelriTec.BookmarkStart.b("ᜂ", 9));
    }

    /// <summary>
    /// Lays out the text using a GDI font only. Release disposes the given StringFormat, so the
    /// caller must not reuse it after this returns.
    /// </summary>
    public LineBox LayoutText(string text, Graphics graphics, Font font, StringFormat format, SizeF size)
    {
        Initialize(text, graphics, font, format, size);
        LineBox result = LayoutLines();
        Release();
        return result;
    }

    /// <summary>
    /// Works like the overload above but also takes font metrics, which take priority over the font
    /// when widths and line heights are measured.
    /// </summary>
    public LineBox LayoutText(string text, Graphics graphics, Font font, FontMetrics metrics, StringFormat format, SizeF size)
    {
        Initialize(text, graphics, font, metrics, format, size);
        LineBox result = LayoutLines();
        Release();
        return result;
    }

    /// <summary>
    /// Relies on the graphics and string format stored by Initialize, so it only works while a
    /// layout call is running. Its result is rounded up to whole pixels by Size.Ceiling.
    /// </summary>
    public Size MeasureText(string text, Font font)
    {
        if (string.IsNullOrEmpty(text))
            return Size.Empty;

        RectangleF bounds = default(RectangleF);
        StringFormat format = stringFormat;
        // Longer strings are measured in pieces of this many characters, each through its own
        // MeasureCharacterRanges call.
        int maxChunk = 20000;
        System.Drawing.Region[] regions = null;

        if (text.Length <= maxChunk)
        {
            format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, text.Length) });
            regions = graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
            bounds = regions[0].GetBounds(graphics);
            // The offset of the range from the origin is counted on both sides, so padding on the
            // left and right (and top and bottom) is part of the size.
            bounds.Width += 2f * bounds.X;
            bounds.Height += 2f * bounds.Y;
        }
        else
        {
            string chunk = string.Empty;
            int remaining = text.Length;
            int start = 0;
            RectangleF chunkBounds = default(RectangleF);
            // Widths of the pieces add up and the height takes the tallest piece. For example,
            // 45000 characters are measured as pieces of 20000, 20000 and 5000.
            while (true)
            {
                bool isLast = remaining <= maxChunk;
                chunk = text.Substring(start, isLast ? remaining : maxChunk);
                format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, chunk.Length) });
                regions = graphics.MeasureCharacterRanges(chunk, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                chunkBounds = regions[0].GetBounds(graphics);
                float width = bounds.Width + chunkBounds.Width;
                float height = chunkBounds.Height > bounds.Height ? chunkBounds.Height : bounds.Height;
                bounds = new RectangleF(bounds.Location, new SizeF(width, height));
                // The padding of each piece is added to the total width, so a string split into
                // three pieces gets three lots of padding.
                bounds.Width += 2f * chunkBounds.X;
                if (isLast)
                    break;
                start += chunk.Length;
                remaining -= chunk.Length;
            }
        }

        if (regions != null)
        {
            regions[0].Dispose();
            regions = null;
        }

        // A TextRange owner changes the width here: the style's horizontal scale applies only when
        // it is positive and not 1, and then character spacing is applied on top.
        if (owner != null && owner is TextRange)
        {
            TextRange range = owner as TextRange;
            CharacterStyle2 style = ((IValueSource)range.CharacterFormat).Value as CharacterStyle2;
            if (style.Scale != 1f && style.Scale > 0f)
                bounds.Width = bounds.Width * style.Scale;
            if (style.CharacterSpacing != 0f)
            {
                SizeF spaced = Spacing.ApplyCharacterSpacing(bounds.Size, text.Length, style.CharacterSpacing);
                bounds.Width = spaced.Width;
            }
        }

        return Size.Ceiling(bounds.Size);
    }

    /// <summary>
    /// Works like the Font overload of MeasureText but uses MeasureString inside the given area. It
    /// also splits text longer than 20000 characters into pieces, adding their widths and keeping
    /// the tallest height.
    /// </summary>
    internal SizeF MeasureTextBounds(string text, Font font, SizeF layoutArea, StringFormat format)
    {
        if (string.IsNullOrEmpty(text))
            return Size.Empty;

        int maxChunk = 20000;
        if (text.Length <= maxChunk)
            return graphics.MeasureString(text, font, layoutArea, format);

        int remaining = text.Length;
        int start = 0;
        string chunk = string.Empty;
        RectangleF bounds = default(RectangleF);
        RectangleF chunkBounds = default(RectangleF);
        while (true)
        {
            bool isLast = remaining <= maxChunk;
            chunk = text.Substring(start, isLast ? remaining : maxChunk);
            SizeF chunkSize = graphics.MeasureString(chunk, font, layoutArea, format);
            // The piece's rectangle starts at the origin of the running bounds, which is always
            // (0,0), so the padding term added below is zero.
            chunkBounds = new RectangleF(bounds.Location, chunkSize);
            float width = bounds.Width + chunkBounds.Width;
            float height = chunkBounds.Height > bounds.Height ? chunkBounds.Height : bounds.Height;
            bounds = new RectangleF(bounds.Location, new SizeF(width, height));
            bounds.Width += 2f * chunkBounds.X;
            if (isLast)
                return bounds.Size;
            start += chunk.Length;
            remaining -= chunk.Length;
        }
    }

    /// <summary>
    /// Measures with the font metrics alone and needs no graphics. It returns an empty size when
    /// the text is null or empty, or when there are no metrics.
    /// </summary>
    public Size MeasureText(string text, FontMetrics metrics)
    {
        if (!string.IsNullOrEmpty(text) && metrics != null)
            return Size.Ceiling(metrics.MeasureString(text));
        return default(Size);
    }

    /// <summary>
    /// Stores everything the layout passes need and starts a new cursor over the text. Fields from
    /// an earlier call are overwritten.
    /// </summary>
    private void Initialize(string text, Graphics graphics, Font font, StringFormat format, SizeF size)
    {
        if (text == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 16));
        if (font == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 16));
        this.text = text;
        this.graphics = graphics;
        this.font = font;
        stringFormat = format;
        layoutSize = size;
        cursor = new TextCursor(text);
    }

    private void Initialize(string text, Graphics graphics, Font font, FontMetrics metrics, StringFormat format, SizeF size)
    {
        if (text == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 17));
        // Unlike the font-only overload, a null font is accepted here as long as metrics are
        // given, because every measuring path checks for metrics first.
        if (font == null && metrics == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 17));
        this.text = text;
        this.graphics = graphics;
        this.font = font;
        fontMetrics = metrics;
        stringFormat = format;
        layoutSize = size;
        cursor = new TextCursor(text);
    }

    /// <summary>
    /// Lays out each hard line, adds its wrapped lines to the result until the height runs out, and
    /// stops at the first line that wrapped with text left over.
    /// </summary>
    private LineBox LayoutLines()
    {
        LineBox result = new LineBox();
        LineBox lineBox = new LineBox();
        List<LineSegment2> lines = new List<LineSegment2>();
        string line = cursor.ReadLine();
        float indent = GetFirstLineIndent(true);

        while (line != null)
        {
            lineBox = LayoutLine(line, indent);
            // When the first line read is the whole text, its own line box is returned straight
            // away, without the height check in AddLines and without trimming.
            if (cursor.Length == line.Length)
                return lineBox;

            if (!lineBox.IsEmpty())
            {
                int consumed = 0;
                // When not every line fits, the number of characters already taken is passed to
                // the cursor's Seek, so Finish sees that layout did not reach the end.
                bool allFit = AddLines(result, lineBox, lines, out consumed);
                if (!allFit)
                {
                    cursor.Seek(consumed);
                    break;
                }
                if (cursor.Length == cursor.Position)
                    break;
            }

            // A remainder means the line wrapped inside the width, so layout ends here and the
            // rest is left for the caller.
            if (lineBox.Remainder != null && lineBox.Remainder.Length > 0)
                break;

            cursor.SkipLineBreak();
            line = cursor.ReadLine();
            // Only the first hard line is laid out as the first line for indent purposes.
            indent = GetFirstLineIndent(false);
        }

        Finish(result, lines);
        return result;
    }

    /// <summary>
    /// Moves lines from source into target until the layout height is used up, and returns false if
    /// that happened. consumed counts the untrimmed characters of the lines that were added.
    /// </summary>
    private bool AddLines(LineBox target, LineBox source, List<LineSegment2> lines, out int consumed)
    {
        if (target == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 9));
        if (source == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 9));
        if (lines == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 9));

        bool allFit = true;
        // Partial lines are allowed unless the format flags are exactly LineLimit. With no format,
        // partial lines are never allowed.
        bool allowPartial = stringFormat != null ? stringFormat.FormatFlags != StringFormatFlags.LineLimit : false;
        float height = target.Size.Height;
        float maxHeight = layoutSize.Height;
        consumed = 0;

        if (source.Lines != null)
        {
            int count = source.Lines.Length;
            for (int i = 0; i < count; i++)
            {
                float newHeight = height + source.LineHeight;
                // A height of zero or less means there is no height limit. With LineLimit, a line
                // that would pass the limit is left out completely.
                if (newHeight > maxHeight && maxHeight > 0f && !allowPartial)
                {
                    allFit = false;
                    break;
                }

                LineSegment2 segment = source.Lines[i];
                consumed = consumed + segment.Text.Length;
                segment = TrimLine(segment, lines.Count == 0);
                lines.Add(segment);
                SizeF boxSize = target.Size;
                boxSize.Width = Math.Max(boxSize.Width, segment.Width);
                target.Size = boxSize;

                // With partial lines allowed, the line that reaches the limit is still added. With
                // clipping, for example a limit of 50, a height of 40 and a line height of 20, the
                // overflow is 10 and the height becomes 40 + (20 - 10) = 50. With NoClip it
                // becomes 60.
                if (newHeight >= maxHeight && maxHeight > 0f && allowPartial)
                {
                    bool clip = stringFormat != null ? stringFormat.FormatFlags != StringFormatFlags.NoClip : true;
                    if (clip)
                    {
                        float overflow = newHeight - maxHeight;
                        height += source.LineHeight - overflow;
                    }
                    else
                    {
                        height = newHeight;
                    }
                    allFit = false;
                    break;
                }

                height = newHeight;
            }
        }

        if (height != target.Size.Height)
        {
            SizeF finalSize = target.Size;
            finalSize.Height = height;
            target.Size = finalSize;
        }
        return allFit;
    }

    /// <summary>
    /// Copies the collected lines into the box, sets its line height and, if the cursor did not
    /// reach the end, stores the untouched text after the first line (with leading whitespace
    /// removed) as the remainder. The list is then cleared so it can be used again.
    /// </summary>
    private void Finish(LineBox box, List<LineSegment2> lines)
    {
        if (box == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 14));
        if (lines == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 14));

        box.Lines = lines.ToArray();
        box.LineHeight = GetLineHeight();
        if (!cursor.IsAtEnd())
        {
            int length = lines[0].Text.Length;
            box.Remainder = text.Substring(length, text.Length - length).TrimStart(TextCursor.WhitespaceChars);
        }
        lines.Clear();
    }

    /// <summary>
    /// Only the reference to the font is dropped, because the caller owns it. The string format is
    /// disposed, so any later MeasureText call that needs a format will fail.
    /// </summary>
    private void Release()
    {
        if (font != null)
            font = null;
        if (stringFormat != null)
        {
            stringFormat.Dispose();
            stringFormat = null;
        }
        if (cursor != null)
        {
            cursor.Close();
            cursor = null;
        }
        text = null;
    }

    /// <summary>
    /// Metrics take priority. Otherwise the GDI font height is used, or zero when neither is set.
    /// </summary>
    private float GetLineHeight()
    {
        if (fontMetrics != null)
            return fontMetrics.GetLineHeight();
        return font != null ? font.Height : 0f;
    }

    /// <summary>
    /// Reports whether any character lies above code 255, that is, outside the single-byte Latin-1
    /// range.
    /// </summary>
    internal bool ContainsWideChar(string text)
    {
        char[] chars = text.ToCharArray();
        bool result = false;
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] > 255)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    internal bool ContainsBreakOpportunity(string text)
    {
        if (breakPattern1.IsMatch(text))
            return true;
        if (breakPattern2.IsMatch(text))
            return true;
        return breakPattern3.IsMatch(text);
    }

    /// <summary>
    /// Wraps one hard line to the layout width. If the whole line fits and no shape overlaps it, it
    /// becomes one line; otherwise words are added to a candidate until one does not fit or a shape
    /// blocks it. The box keeps the first line, and the rest goes into Remainder.
    /// </summary>
    private LineBox LayoutLine(string line, float indent)
    {
        if (line == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 19));

        line = line.Replace(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        LineBox result = new LineBox();
        result.LineHeight = GetLineHeight();
        List<LineSegment2> lines = new List<LineSegment2>();
        float maxWidth = layoutSize.Width;
        float lineWidth = GetTextWidth(line) + indent;
        TextLineType lineType = TextLineType.FirstParagraphLine;
        bool firstWord = true;
        bool restarted = false;
        // The line's measured size, placed at the current area's origin, is used to ask the page
        // layout whether a floating shape covers it.
        PointF origin = Spacing.CurrentArea.Bounds.Location;
        SizeF lineSize = fontMetrics != null ? MeasureText(line.ToString(), fontMetrics) : MeasureText(line.ToString(), font);
        ShapeRegion lineShape = Spacing.PageLayout.FindLayoutEntry(new RectangleF(origin, lineSize), owner);

        // A width of zero or less always goes through the word-by-word path, and so does any line
        // that overlaps a shape.
        if (maxWidth > 0f && lineWidth <= maxWidth && lineShape.Bounds.IsEmpty)
        {
            AddLine(result, lines, line, lineWidth, TextLineType.NewLineBreak | lineType);
        }
        else
        {
            // committed holds the text accepted for the line, and candidate holds that text plus
            // the word being tried.
            StringBuilder committed = new StringBuilder();
            StringBuilder candidate = new StringBuilder();
            lineWidth = indent;
            TextCursor reader = new TextCursor(line);
            string word = reader.ReadWord();
            // A first word that equals a fixed marker string is joined to the word after it,
            // unless it is the whole line, so the two are measured together.
            if (word.Length != reader.Length && word == WelriTec.BookmarkStart.b("", 19))
            {
                reader.Position = reader.Position + 1;
                word = string.Concat(WelriTec.BookmarkStart.b("", 19), reader.ReadWord());
            }

            while (word != null)
            {
                bool canBreak = ContainsBreakOpportunity(word);
                int breakIndex = 0;
                // For words with a break opportunity, characters are added one at a time, and
                // breakIndex records the index of the first one that takes the candidate past the
                // width. It stays 0 if the word fits or if the very first character overflows.
                if (canBreak)
                {
                    for (int i = 0; i < word.Length; i++)
                    {
                        candidate.Append(word.Substring(i, 1));
                        float width = GetTextWidth(candidate.ToString());
                        if (width > maxWidth)
                        {
                            breakIndex = i;
                            break;
                        }
                    }
                }
                else
                {
                    candidate.Append(word);
                }

                PointF areaOrigin = Spacing.CurrentArea.Bounds.Location;
                SizeF candidateSize = fontMetrics != null ? MeasureText(candidate.ToString(), fontMetrics) : MeasureText(candidate.ToString(), font);
                RectangleF candidateBounds = new RectangleF(areaOrigin, new SizeF(candidateSize.Width, candidateSize.Height));
                ShapeRegion shape = Spacing.PageLayout.FindLayoutEntry(candidateBounds, owner);
                float shapeRight = candidateBounds.Right + shape.Bounds.Width;
                float candidateWidth = GetTextWidth(candidate.ToString());
                char lastChar = candidate[candidate.Length - 1];
                WelriTec.LineBreaksPunctuation punctuationBreak = LineBreakRules.GetPunctuationBreak(lastChar);
                bool isPunctuation = char.IsPunctuation(lastChar);
                float punctuationWidth = 0f;
                if (isPunctuation)
                {
                    punctuationWidth = fontMetrics != null
                        ? MeasureText(WelriTec.BookmarkStart.b("", 19), fontMetrics).Width
                        : MeasureText(WelriTec.BookmarkStart.b("", 19), font).Width;
                }

                bool fits = false;
                // An overflow of up to 0.005 still counts as fitting. A character that must break
                // before punctuation may also overflow by up to half the measured width of a fixed
                // string. For example, with a width of 100, a candidate of 100.004 fits but 100.01
                // does not, unless the punctuation rule applies.
                if (!(candidateWidth - maxWidth > 0.005)
                    || (punctuationBreak == WelriTec.LineBreaksPunctuation.LineBreaksBefore && candidateWidth - maxWidth <= punctuationWidth / 2f))
                {
                    // A shape only stops the text if it wraps around it; inline, in-front, behind
                    // and top-and-bottom shapes do not narrow the line.
                    fits = shape.Bounds.IsEmpty
                        || shape.Style.WrappingStyle == TextWrappingStyle.Inline
                        || shape.Style.WrappingStyle == TextWrappingStyle.InFrontOfText
                        || shape.Style.WrappingStyle == TextWrappingStyle.Behind
                        || shape.Style.WrappingStyle == TextWrappingStyle.TopAndBottom;
                }

                if (fits)
                {
                    // In the punctuation case, the whole candidate replaces what was committed,
                    // and from then on the reader advances one character at a time instead of one
                    // word.
                    if (canBreak && (breakIndex > 0 || candidate.Length == 1)
                        && punctuationBreak == WelriTec.LineBreaksPunctuation.LineBreaksBefore
                        && candidateWidth - maxWidth <= punctuationWidth / 2f)
                    {
                        committed.Length = 0;
                        committed.Append(candidate.ToString());
                        lineWidth = candidateWidth;
                        firstWord = false;
                        reader.Position = candidate.Length - 1;
                    }
                    else
                    {
                        committed.Append(word);
                        lineWidth = candidateWidth;
                    }

                    if (!firstWord)
                    {
                        reader.MoveNext();
                        word = reader.CurrentChar.ToString();
                    }
                    else
                    {
                        reader.MoveToNextWord();
                        word = reader.ReadWord();
                    }
                    continue;
                }

                // An overflow caused by a shape the text flows around is handled first. If the
                // shape ends inside the area, the page layout is linked and its offset is moved
                // past the shape's right edge. The width is rounded to 6 decimal places before
                // that comparison.
                TextWrappingStyle wrapping = shape.Style.WrappingStyle;
                if (wrapping != TextWrappingStyle.Inline
                    && wrapping != TextWrappingStyle.InFrontOfText
                    && wrapping != TextWrappingStyle.Behind
                    && wrapping != TextWrappingStyle.TopAndBottom)
                {
                    if (shapeRight < Spacing.CurrentArea.Bounds.Right)
                    {
                        Spacing.PageLayout.LinkToPrevious = true;
                        double shapeLeft = shape.Bounds.Left;
                        float shapeEdge = (float)(shapeLeft + Math.Round((double)shape.Bounds.Width, 6));
                        PageLayout2 page = Spacing.PageLayout;
                        page.Offset = Math.Max(shape.Bounds.Right, shapeEdge);
                    }
                    else if (shapeRight > Spacing.CurrentArea.Bounds.Right && !showSpacing
                        && (candidateBounds.Left < shape.Bounds.Left || Spacing.CurrentArea.Bounds.Left > shape.Bounds.Left))
                    {
                        committed.Append(WelriTec.BookmarkStart.b("", 19));
                        break;
                    }
                }

                // With no trimming the line simply ends at the first word that does not fit.
                if (GetTrimming() == StringTrimming.None)
                    break;

                // The candidate being the same length as the word means nothing was committed
                // before it, so this word is too wide for an empty line.
                if (candidate.Length == word.Length && !canBreak)
                {
                    // Splitting on null separates the text at whitespace, so this counts the words
                    // on the hard line.
                    int wordCount = line.Split((char[])null).Length;
                    if (GetTrimming() == StringTrimming.Word || wordCount == 1)
                    {
                        result.Remainder = line.Substring(reader.Position);
                        if (word.StartsWith(WelriTec.BookmarkStart.b("", 19)))
                            committed.Append(line.Substring(0, reader.Position));
                        break;
                    }

                    // With character trimming, a single word that is too wide and is one of
                    // several words starts again one character at a time from the reader's current
                    // character.
                    firstWord = false;
                    candidate.Length = 0;
                    word = reader.CurrentChar.ToString();
                    continue;
                }

                if (GetTrimming() == StringTrimming.Character && firstWord)
                {
                    firstWord = false;
                    candidate.Length = 0;
                    candidate.Append(committed.ToString());
                    word = reader.CurrentChar.ToString();
                    continue;
                }

                string committedText = committed.ToString();
                // For a word with a break opportunity, the character that crossed the width is
                // dropped, and the prefix becomes the line with the reader placed just after it.
                if (canBreak && breakIndex > 0)
                {
                    candidate.Remove(candidate.Length - 1, 1);
                    committedText = candidate.ToString();
                    committed = candidate;
                    reader.Position = candidate.Length;
                }
                else if (canBreak && committedText.Length == 0 && breakIndex == 0)
                {
                    reader.Position = 0;
                    result.Remainder = reader.GetRemainingText();
                    restarted = true;
                }
                break;
            }

            if (committed.Length > 0 || Spacing.PageLayout.LinkToPrevious)
            {
                string lineText = committed.ToString();
                int lineLength = lineText.Length;
                // The line rules can ask for extra characters after the break. They are kept only
                // if the longer text still fits the width, and the reader moves past them too.
                int extra = LineBreakRules.GetTrailingCharCount(line, lineLength);
                if (extra != 0)
                {
                    string extended = line.Substring(0, lineLength + extra);
                    float extendedWidth = Spacing.UseFontMetrics
                        ? Spacing.MeasureString(extended, fontMetrics, (StringFormat)null).Width
                        : Spacing.MeasureString(extended, font, (StringFormat)null).Width;
                    if (extendedWidth <= maxWidth)
                    {
                        lineText = extended;
                        reader.Position = reader.Position + extra;
                    }
                }

                // Spaces after the break are skipped, so the remainder starts at the next visible
                // character.
                while (reader.CurrentChar == ' ')
                    reader.Position = reader.Position + 1;

                AddLine(result, lines, lineText, lineWidth, TextLineType.NewLineBreak | TextLineType.LastParagraphLine);
                if (!restarted)
                    result.Remainder = reader.GetRemainingText();
            }

            reader.Close();
        }

        result.Lines = lines.ToArray();
        lines.Clear();
        return result;
    }

    /// <summary>
    /// Adds one segment and grows the box: the height goes up by one line height, and the width
    /// becomes the widest segment so far.
    /// </summary>
    private void AddLine(LineBox box, List<LineSegment2> lines, string text, float width, TextLineType lineType)
    {
        if (box == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 9));
        if (lines == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 9));
        if (text == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 9));

        LineSegment2 segment = default(LineSegment2);
        segment.Text = text;
        segment.Width = width;
        segment.LineType = lineType;
        lines.Add(segment);
        SizeF boxSize = box.Size;
        boxSize.Height += GetLineHeight();
        boxSize.Width = Math.Max(boxSize.Width, width);
        box.Size = boxSize;
    }

    /// <summary>
    /// Removes whitespace from a line according to the format. Leading whitespace is removed only
    /// from lines that are not first paragraph lines, and trailing whitespace is kept only when
    /// MeasureTrailingSpaces is the format's only flag. Right-to-left swaps which end counts as
    /// leading.
    /// </summary>
    private LineSegment2 TrimLine(LineSegment2 segment, bool firstLine)
    {
        string lineText = segment.Text;
        float width = segment.Width;
        bool notFirstParagraphLine = (segment.LineType & TextLineType.FirstParagraphLine) == 0;
        bool leftToRight = stringFormat != null ? stringFormat.FormatFlags != StringFormatFlags.DirectionRightToLeft : true;
        char[] whitespace = TextCursor.WhitespaceChars;

        if (notFirstParagraphLine)
            lineText = leftToRight ? lineText.TrimStart(whitespace) : lineText.TrimEnd(whitespace);

        bool trimTrailing = stringFormat != null ? stringFormat.FormatFlags != StringFormatFlags.MeasureTrailingSpaces : true;
        if (trimTrailing)
        {
            // A first paragraph line made only of whitespace becomes a single space rather than an
            // empty string, so the line is not emptied completely.
            if ((segment.LineType & TextLineType.FirstParagraphLine) > 0 && TextCursor.IsWhitespace(lineText))
                lineText = new string(' ', 1);
            else
                lineText = leftToRight ? lineText.TrimEnd(whitespace) : lineText.TrimStart(whitespace);
        }

        // The width is measured again only when trimming changed the text, and a first paragraph
        // line adds back its indent.
        if (lineText.Length != segment.Text.Length)
        {
            width = GetTextWidth(lineText);
            if ((segment.LineType & TextLineType.FirstParagraphLine) > 0)
                width += GetFirstLineIndent(firstLine);
        }

        segment.Text = lineText;
        segment.Width = width;
        return segment;
    }

    /// <summary>
    /// Gets the base width from the metrics, or from GDI inside an unbounded area, then applies the
    /// TextRange owner's formatting. Balanced single- and double-byte width, small caps or all caps
    /// switch to the range measurement; otherwise scale and character spacing apply.
    /// </summary>
    private float GetTextWidth(string text)
    {
        SizeF size = fontMetrics != null
            ? fontMetrics.MeasureString(text)
            : MeasureTextBounds(text, font, new SizeF(float.MaxValue, float.MaxValue), stringFormat);
        float width = size.Width;

        if (owner != null && owner is TextRange)
        {
            TextRange range = owner as TextRange;
            if (range.IsBalanceWidthCharOfSingleByteAndDoubleByte)
            {
                width = Spacing.MeasureRange(range, text).Width;
            }
            else
            {
                CharacterStyle2 style = ((IValueSource)range.CharacterFormat).Value as CharacterStyle2;
                if (style.IsSmallCaps)
                    width = Spacing.MeasureRange(range, text).Width;
                else if (style.IsAllCaps)
                    width = Spacing.MeasureRange(range, text.ToUpper()).Width;

                if (style.Scale != 1f && style.Scale > 0f)
                    width *= style.Scale;

                if (style.CharacterSpacing != 0f)
                    width = Spacing.ApplyCharacterSpacing(width, text.Length, style.CharacterSpacing);
            }

            // The paragraph's leading width is added only when the text is the range's whole text
            // and the range starts at position 0.
            if (range.StartPos == 0 && text == range.Text && range.OwnerParagraph != null)
            {
                LayoutInfo info = ((IRenderSurface)range.OwnerParagraph).Parent() as LayoutInfo;
                width += info.LeadingWidth;
            }
        }

        if (width != 0d)
            return width;

        // If the width comes out as zero, text longer than one character is measured again through
        // MeasureText, which rounds up to whole pixels.
        if (!showSpacing && text.Length > 1)
            width = fontMetrics != null ? MeasureText(text, fontMetrics).Width : MeasureText(text, font).Width;

        return width;
    }

    /// <summary>
    /// The indent starts at zero and, when there is a format and a positive width, is limited to
    /// that width.
    /// </summary>
    private float GetFirstLineIndent(bool firstLine)
    {
        float indent = 0f;
        if (stringFormat != null)
            indent = layoutSize.Width > 0f ? Math.Min(layoutSize.Width, indent) : indent;
        return indent;
    }

    /// <summary>
    /// Without a string format, text is trimmed at word boundaries.
    /// </summary>
    private StringTrimming GetTrimming()
    {
        return stringFormat != null ? stringFormat.Trimming : StringTrimming.Word;
    }
}
