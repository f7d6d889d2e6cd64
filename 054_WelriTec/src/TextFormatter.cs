/*
 * Lays out a string into lines that fit a given width and height using GDI+ measurement, and
 * measures strings for that layout. LayoutText stores its inputs in fields through Initialize.
 * LayoutLines then walks the text one source line at a time through a TextScanner, and LayoutLine
 * breaks each line into fitted pieces, word by word or character by character. FillLines adds
 * those pieces to the shared result until the height runs out, and FinishResult records the lines
 * and any leftover text before ReleaseResources disposes the font, format and scanner.
 * MeasureWidth and MeasureTextSize read the graphics, font and format fields, so they only work
 * after Initialize has set them, and both adjust widths for an owner that is a TextRange.
 */
using System;

internal class TextFormatter
{
    private string sourceText;
    private System.Drawing.Font font;
    private System.Drawing.StringFormat format;
    private System.Drawing.SizeF layoutSize;
    private TextScanner scanner;
    private System.Drawing.Graphics graphics;
    private FontResolver layoutEngine;
    /// <summary>
    /// When false, MeasureWidth re-measures zero-width multi-character text, and LayoutLine may
    /// stop a line in front of a shape region that reaches past the formatter's right edge.
    /// </summary>
    private bool wrapping;
    /// <summary>
    /// Only an owner that is a WelriTec.Fields.TextRange changes measurement; any other value or
    /// null leaves the GDI+ widths as measured.
    /// </summary>
    private LayoutItem owner;
    /// <summary>
    /// The three break rules are built once per instance and only read by MatchesBreakRule, which
    /// LayoutLine uses to pick words that may be split mid-word.
    /// </summary>
    private System.Text.RegularExpressions.Regex firstBreakRule;
    private System.Text.RegularExpressions.Regex secondBreakRule;
    private System.Text.RegularExpressions.Regex thirdBreakRule;

    internal FontResolver GetLayoutEngine()
    {
        return layoutEngine;
    }

    internal void SetLayoutEngine(FontResolver painter)
    {
        layoutEngine = painter;
    }

    internal void SetWrapping(bool value)
    {
        wrapping = value;
    }

    internal void SetOwner(LayoutItem item)
    {
        owner = item;
    }

    public TextFormatter()
    {
        firstBreakRule = new System.Text.RegularExpressions.Regex(Spire.CompoundFile.Doc.ClipboardData.b("lasick", 13));
        secondBreakRule = new System.Text.RegularExpressions.Regex(Spire.CompoundFile.Doc.ClipboardData.b("heartisteel", 13));
        thirdBreakRule = new System.Text.RegularExpressions.Regex(Spire.CompoundFile.Doc.ClipboardData.b("magicman", 13));
    }

    /// <summary>
    /// The font and string format passed in are disposed by ReleaseResources before this returns,
    /// so callers must not reuse them afterwards; the graphics object is kept in the field but not
    /// disposed.
    /// </summary>
    public TextLine2 LayoutText(string text, System.Drawing.Graphics canvas, System.Drawing.Font textFont, System.Drawing.StringFormat stringFormat, System.Drawing.SizeF size)
    {
        Initialize(text, canvas, textFont, stringFormat, size);
        TextLine2 result = LayoutLines();
        ReleaseResources();
        return result;
    }

    /// <summary>
    /// Relies on the graphics and format fields set by Initialize, and sets the measurable
    /// character ranges on the shared format object itself, so the range stays on that format for
    /// later calls.
    /// </summary>
    public System.Drawing.Size MeasureTextSize(string text, System.Drawing.Font textFont)
    {
        System.Drawing.Region[] regions = null;

        // Empty or null text returns Size.Empty before any GDI+ call, which also avoids a
        // zero-length character range.
        if (string.IsNullOrEmpty(text))
        {
            return System.Drawing.Size.Empty;
        }

        System.Drawing.CharacterRange[] ranges = new System.Drawing.CharacterRange[1];
        ranges[0] = new System.Drawing.CharacterRange(0, text.Length);
        System.Drawing.StringFormat measureFormat = format;
        measureFormat.SetMeasurableCharacterRanges(ranges);
        // The measuring rectangle is effectively unbounded, so the region reflects the text on one
        // line without wrapping against a width.
        regions = graphics.MeasureCharacterRanges(text, textFont, new System.Drawing.Rectangle(0, 0, int.MaxValue, int.MaxValue), measureFormat);
        System.Drawing.RectangleF bounds = regions[0].GetBounds(graphics);
        // Pads the width and height by the left and top offsets once more on each side, so leading
        // inset is also counted as trailing inset. For example, X = 1.5 and width 40 give 43.
        bounds.Width += 2f * bounds.X;
        bounds.Height += 2f * bounds.Y;

        if (regions != null)
        {
            regions[0].Dispose();
            regions = null;
        }

        if (owner != null && owner is WelriTec.Fields.TextRange)
        {
            WelriTec.Fields.TextRange textRange = owner as WelriTec.Fields.TextRange;

            // Scale values that are exactly 1 or not positive leave the width unchanged. For
            // example, width 50 at scale 0.8 becomes 40.
            if (textRange.CharacterFormat.TextScaleEx != 1f && textRange.CharacterFormat.TextScaleEx > 0f)
            {
                bounds.Width = bounds.Width * textRange.CharacterFormat.TextScaleEx;
            }

            if (textRange.CharacterFormat.CharacterSpacing != 0f)
            {
                // Only the width is taken from the spacing-adjusted size; the measured height
                // stays as GDI+ reported it.
                System.Drawing.SizeF spacedSize = GetLayoutEngine().rqy(bounds.Size, text.Length, textRange.CharacterFormat.CharacterSpacing);
                bounds.Width = spacedSize.Width;
            }
        }

        // Size.Ceiling rounds each dimension up, so a width of 42.3 becomes 43.
        return System.Drawing.Size.Ceiling(bounds.Size);
    }

    private void Initialize(string text, System.Drawing.Graphics canvas, System.Drawing.Font textFont, System.Drawing.StringFormat stringFormat, System.Drawing.SizeF size)
    {
        // Only text and font are checked; a null canvas or format fails later, when the measuring
        // methods use them.
        if (text == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("rivercity", 0));
        }

        if (textFont == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("android", 0));
        }

        sourceText = text;
        graphics = canvas;
        font = textFont;
        format = stringFormat;
        layoutSize = size;
        // A fresh scanner is created per call, and LayoutLines reads the source lines from it in
        // order.
        scanner = new TextScanner(text);
    }

    /// <summary>
    /// Lays out each source line and merges the pieces into one result. It stops at the first line
    /// that does not fit vertically, when the scanner is exhausted, or when a line leaves unplaced
    /// text behind.
    /// </summary>
    private TextLine2 LayoutLines()
    {
        TextLine2 result = new TextLine2();
        TextLine2 lineResult = new TextLine2();
        System.Collections.Generic.List<TextLine> lines = new System.Collections.Generic.List<TextLine>();
        string line = scanner.PeekLine();
        // The first line is asked for its indent with the first-line flag, and each later line is
        // asked without it.
        float indent = GetLineIndent(true);

        while (line != null)
        {
            lineResult = LayoutLine(line, indent);

            // When the whole text is a single source line, that line's own layout is returned
            // unchanged and FinishResult is skipped.
            if (scanner.Length() == line.Length)
            {
                return lineResult;
            }

            if (!lineResult.hto())
            {
                int consumed = 0;
                // The consumed count is the untrimmed length of the pieces accepted before the
                // height ran out. Reading it from the scanner keeps the scanner's position in line
                // with what was placed.
                bool fits = FillLines(result, lineResult, lines, out consumed);

                if (!fits)
                {
                    scanner.ReadChars(consumed);
                    break;
                }

                if (scanner.Length() == scanner.Position())
                {
                    break;
                }
            }

            // LayoutLine fills htl with the text it could not place, so a non-empty value ends the
            // layout and FinishResult decides the remainder.
            if (lineResult.htl != null && lineResult.htl.Length > 0)
            {
                break;
            }

            scanner.ReadLine();
            line = scanner.PeekLine();
            indent = GetLineIndent(false);
        }

        FinishResult(result, lines);
        return result;
    }

    /// <summary>
    /// Appends the pieces in lineResult.htk to lines while the running height stays within
    /// layoutSize.Height. A zero or negative height limit means no limit. It returns false once the
    /// limit stops or clips the layout.
    /// </summary>
    private bool FillLines(TextLine2 result, TextLine2 lineResult, System.Collections.Generic.List<TextLine> lines, out int consumed)
    {
        if (result == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("street", 19));
        }

        if (lineResult == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 19));
        }

        if (lines == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 19));
        }

        bool fits = true;
        // The comparison is on the whole flags value, so partial lines are shown unless the flags
        // are exactly LineLimit, not just when LineLimit is one of several set bits.
        bool showPartialLines = format != null && format.FormatFlags != System.Drawing.StringFormatFlags.LineLimit;
        float height = result.htm.Height;
        float maxHeight = layoutSize.Height;
        consumed = 0;

        if (lineResult.htk != null)
        {
            int count = lineResult.htk.Length;

            for (int i = 0; i < count; i++)
            {
                // Each piece adds lineResult.htn, the line height that LayoutLine set from the
                // font.
                float newHeight = height + lineResult.htn;

                // Without partial lines, a piece that would cross the limit is not added at all.
                // For example, with limit 30, line height 12 and height 24, newHeight is 36 and
                // the loop stops with fits false.
                if (newHeight > maxHeight && maxHeight > 0f && !showPartialLines)
                {
                    fits = false;
                    break;
                }

                TextLine line = lineResult.htk[i];
                // The length is counted before trimming, so removed spaces still count as consumed
                // source text.
                consumed += line.Text.Length;
                line = TrimLine(line, lines.Count == 0);
                lines.Add(line);
                System.Drawing.SizeF size = result.htm;
                // TextLine.Height carries the measured width here (AddLine stores it there), so
                // the result's width becomes the widest piece.
                size.Width = Math.Max(size.Width, line.Height);
                result.htm = size;

                // With partial lines, the crossing piece is kept. With clipping, the height is
                // capped at the limit: 24 plus 12 minus an overflow of 6 gives 30. With exactly
                // NoClip, the full 36 is kept.
                if (newHeight >= maxHeight && maxHeight > 0f && showPartialLines)
                {
                    bool clip = format == null || format.FormatFlags != System.Drawing.StringFormatFlags.NoClip;

                    if (clip)
                    {
                        float overflow = newHeight - maxHeight;
                        height += lineResult.htn - overflow;
                    }
                    else
                    {
                        height = newHeight;
                    }

                    fits = false;
                    break;
                }

                height = newHeight;
            }
        }

        if (height != result.htm.Height)
        {
            System.Drawing.SizeF size = result.htm;
            size.Height = height;
            result.htm = size;
        }

        return fits;
    }

    /// <summary>
    /// Moves the accumulated lines into the result, sets the line height from the font, and clears
    /// the list for reuse.
    /// </summary>
    private void FinishResult(TextLine2 result, System.Collections.Generic.List<TextLine> lines)
    {
        if (result == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("street", 0));
        }

        if (lines == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("heaven", 0));
        }

        result.htk = lines.ToArray();
        result.htn = GetLineHeight();

        // The remainder is taken from the source text after the first stored line's text, with
        // leading whitespace removed. This assumes at least one line was stored, since lines[0] is
        // read.
        if (!scanner.IsAtEnd())
        {
            int consumedLength = lines[0].Text.Length;
            result.htl = sourceText.Substring(consumedLength, sourceText.Length - consumedLength).TrimStart(TextScanner.Whitespace);
        }

        lines.Clear();
    }

    /// <summary>
    /// Each resource is nulled after disposal, so a second call does nothing for it; the graphics
    /// field is left as is.
    /// </summary>
    private void ReleaseResources()
    {
        if (font != null)
        {
            font.Dispose();
            font = null;
        }

        if (format != null)
        {
            format.Dispose();
            format = null;
        }

        if (scanner != null)
        {
            scanner.Close();
            scanner = null;
        }

        sourceText = null;
    }

    private float GetLineHeight()
    {
        // Font.Height is the font's line spacing in pixels, so every laid-out line adds the same
        // height regardless of its content.
        float result = font.Height;
        return result;
    }

    /// <summary>
    /// Returns true as soon as any character has a code above 255, that is, outside the Latin-1
    /// range. For example, "aé" gives false (é is 233) and "a€" gives true (€ is 8364).
    /// </summary>
    internal bool HasWideCharacters(string text)
    {
        bool result = false;
        char[] characters = text.ToCharArray();
        int index = 0;

        while (index < characters.Length)
        {
            char c = characters[index];

            if (c > 255)
            {
                result = true;
                break;
            }

            index++;
        }

        return result;
    }

    internal bool MatchesBreakRule(string text)
    {
        // The rules are tried in order and the first match short-circuits the rest.
        if (firstBreakRule.IsMatch(text) || secondBreakRule.IsMatch(text) || thirdBreakRule.IsMatch(text))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lays out one source line. It either accepts the whole line or grows a candidate word by
    /// word, or character by character, until the width or a shape region stops it. Any text left
    /// over goes into result.htl.
    /// </summary>
    private TextLine2 LayoutLine(string line, float indent)
    {
        if (line == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("aniston", 3));
        }

        line = line.Replace(Spire.CompoundFile.Doc.ClipboardData.b("lostboy", 3), Spire.CompoundFile.Doc.ClipboardData.b("lostboy", 3));
        TextLine2 result = new TextLine2();
        result.htn = GetLineHeight();
        System.Collections.Generic.List<TextLine> lines = new System.Collections.Generic.List<TextLine>();
        float maxWidth = layoutSize.Width;
        float lineWidth = MeasureWidth(line) + indent;
        Spire.Layouting.TextLineType lineType = Spire.Layouting.TextLineType.FirstParagraphLine;
        bool wholeWords = true;
        System.Drawing.RectangleF formatterBounds = GetLayoutEngine().Formatter.hvp();
        System.Drawing.PointF location = formatterBounds.Location;
        System.Drawing.SizeF size = MeasureTextSize(line.ToString(), font);
        System.Drawing.RectangleF lineRectangle = new System.Drawing.RectangleF(location, size);
        ShapeRegion lineRegion = GetLayoutEngine().GetLayoutContext().vkg(lineRectangle, owner);

        // Fast path: a positive width limit, a line that fits, and no shape region overlapping the
        // line's rectangle mean the line becomes one piece marked as both a forced break and a
        // first paragraph line.
        if (maxWidth > 0f && lineWidth <= maxWidth && lineRegion.GetBounds().IsEmpty)
        {
            AddLine(result, lines, line, lineWidth, Spire.Layouting.TextLineType.NewLineBreak | lineType);
            result.htk = lines.ToArray();
            lines.Clear();
            return result;
        }

        System.Text.StringBuilder fitted = new System.Text.StringBuilder();
        System.Text.StringBuilder candidate = new System.Text.StringBuilder();
        // From here, lineWidth tracks the width of the accepted text, starting from the indent.
        lineWidth = indent;
        TextScanner wordScanner = new TextScanner(line);
        string word = wordScanner.PeekWord();

        // When the first word equals this particular marker and is not the whole line, one
        // character is skipped and the word is rebuilt with a prefix before the loop starts.
        if (word.Length != wordScanner.Length() && word == Spire.CompoundFile.Doc.ClipboardData.b("", 3))
        {
            wordScanner.Position(wordScanner.Position() + 1);
            word = Spire.CompoundFile.Doc.ClipboardData.b("android", 3) + wordScanner.PeekWord();
        }

        while (word != null)
        {
            bool isBreakWord = MatchesBreakRule(word);
            int splitIndex = 0;

            // A break-rule word is added one character at a time. splitIndex records the first
            // character at which the candidate becomes wider than maxWidth, and stays 0 if it
            // never does.
            if (isBreakWord)
            {
                for (int i = 0; i < word.Length; i++)
                {
                    candidate.Append(word.Substring(i, 1));
                    float partWidth = MeasureWidth(candidate.ToString());

                    if (partWidth > maxWidth)
                    {
                        splitIndex = i;
                        break;
                    }
                }
            }
            else
            {
                candidate.Append(word);
            }

            // The candidate is placed at the formatter's current location, so the returned region
            // is whatever shape the candidate's rectangle meets there.
            System.Drawing.RectangleF engineBounds = GetLayoutEngine().Formatter.hvp();
            System.Drawing.Size candidateSize = MeasureTextSize(candidate.ToString(), font);
            System.Drawing.RectangleF candidateRectangle = new System.Drawing.RectangleF(engineBounds.Location, new System.Drawing.SizeF(candidateSize.Width, candidateSize.Height));
            ShapeRegion region = GetLayoutEngine().GetLayoutContext().vkg(candidateRectangle, owner);
            float regionEnd = candidateRectangle.Right + region.GetBounds().Width;
            float candidateWidth = MeasureWidth(candidate.ToString());

            // The 0.005 tolerance absorbs float rounding in the width comparison. A region with
            // Inline, InFrontOfText, Behind or TopAndBottom wrapping does not block horizontal
            // placement, so the candidate is accepted when it fits.
            if (candidateWidth - maxWidth <= 0.005
                && (region.GetBounds().IsEmpty
                    || region.GetStyle().icn() == WelriTec.Documents.TextWrappingStyle.Inline
                    || region.GetStyle().icn() == WelriTec.Documents.TextWrappingStyle.InFrontOfText
                    || region.GetStyle().icn() == WelriTec.Documents.TextWrappingStyle.Behind
                    || region.GetStyle().icn() == WelriTec.Documents.TextWrappingStyle.TopAndBottom))
            {
                fitted.Append(word);
                lineWidth = candidateWidth;

                // In word mode the scanner advances by a word; after a switch to character mode it
                // advances one character at a time.
                if (wholeWords)
                {
                    wordScanner.ReadWord();
                    word = wordScanner.PeekWord();
                }
                else
                {
                    wordScanner.ReadChar();
                    word = wordScanner.PeekChar().ToString();
                }

                continue;
            }

            // Only regions whose wrapping makes text flow around them get here. If the candidate
            // ends before the formatter's right edge, the layout context is told to move past the
            // region's right side; the larger of Right and the rounded Left plus Width is used.
            if (region.GetStyle().icn() != WelriTec.Documents.TextWrappingStyle.Inline
                && region.GetStyle().icn() != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                && region.GetStyle().icn() != WelriTec.Documents.TextWrappingStyle.Behind
                && region.GetStyle().icn() != WelriTec.Documents.TextWrappingStyle.TopAndBottom)
            {
                if (regionEnd < GetLayoutEngine().Formatter.hvp().Right)
                {
                    GetLayoutEngine().GetLayoutContext().vkg(true);
                    float regionRight = (float)(region.GetBounds().Left + Math.Round(region.GetBounds().Width, 6));
                    SectionPager pager = GetLayoutEngine().GetLayoutContext();
                    pager.vkg(Math.Max(region.GetBounds().Right, regionRight));
                }
                else if (regionEnd > GetLayoutEngine().Formatter.hvp().Right && !wrapping
                    && (candidateRectangle.Left < region.GetBounds().Left || GetLayoutEngine().Formatter.hvp().Left > region.GetBounds().Left))
                {
                    // When not wrapping and the region reaches past the right edge, a marker is
                    // added to the fitted text and the line ends.
                    fitted.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 3));
                    break;
                }
            }

            // With StringTrimming.None, nothing is split further and the line ends with what
            // fitted so far.
            if (GetTrimming() == System.Drawing.StringTrimming.None)
            {
                break;
            }

            // The candidate holding just this word means the first word alone is too wide. Under
            // word trimming, or for a single-word line, the rest of the line from the scanner
            // position becomes leftover text.
            if (candidate.Length == word.Length && !isBreakWord)
            {
                // Splitting with a null separator array splits on whitespace, so this counts the
                // words in the line.
                int wordCount = line.Split((char[])null).Length;

                if (GetTrimming() == System.Drawing.StringTrimming.Word || wordCount == 1)
                {
                    result.htl = line.Substring(wordScanner.Position());

                    if (word.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 3)))
                    {
                        fitted.Append(line.Substring(0, wordScanner.Position()));
                    }

                    break;
                }

                // Otherwise the layout switches to character mode and retries from the current
                // character with an empty candidate.
                wholeWords = false;
                candidate.Length = 0;
                word = wordScanner.PeekChar().ToString();
                continue;
            }

            // Character trimming after a word that overflowed switches to character mode. The
            // candidate restarts from the fitted text, so the next characters are measured after
            // what is already accepted.
            if (GetTrimming() == System.Drawing.StringTrimming.Character && wholeWords)
            {
                wholeWords = false;
                candidate.Length = 0;
                candidate.Append(fitted.ToString());
                word = wordScanner.PeekChar().ToString();
                continue;
            }

            string fittedText = fitted.ToString();

            // For a split break word, the last character, the one that overflowed, is removed. The
            // candidate builder itself becomes the fitted text, and the scanner jumps to its
            // length.
            if (isBreakWord && splitIndex > 0)
            {
                candidate.Remove(candidate.Length - 1, 1);
                fitted = candidate;
                wordScanner.Position(candidate.Length);
            }
            else if (isBreakWord && fittedText.Length == 0 && splitIndex == 0)
            {
                wordScanner.Position(0);
                result.htl = wordScanner.ReadRest();
            }

            break;
        }

        // A piece is emitted when some text fitted, or when the layout context's vkf reports true
        // even with nothing fitted.
        if (fitted.Length > 0 || GetLayoutEngine().GetLayoutContext().vkf())
        {
            string fittedLine = fitted.ToString();
            int fittedLength = fittedLine.Length;
            // The resolver may extend the fitted length by an offset to a nearby break position.
            // The extension is kept only if the longer text still fits maxWidth, and the scanner
            // moves forward by the same offset.
            int breakOffset = GetLayoutEngine().FindLineBreakIndex(line, fittedLength);

            if (breakOffset != 0)
            {
                string extendedLine = line.Substring(0, fittedLength + breakOffset);
                System.Drawing.SizeF extendedSize = GetLayoutEngine().MeasureText(extendedLine, font, null);

                if (extendedSize.Width <= maxWidth)
                {
                    fittedLine = extendedLine;
                    wordScanner.Position(wordScanner.Position() + breakOffset);
                }
            }

            // Spaces after the break are skipped, so the leftover text does not start with them.
            while (wordScanner.PeekChar() == ' ')
            {
                wordScanner.Position(wordScanner.Position() + 1);
            }

            AddLine(result, lines, fittedLine, lineWidth, Spire.Layouting.TextLineType.NewLineBreak | Spire.Layouting.TextLineType.LastParagraphLine);
            // Whatever the scanner has not read becomes the leftover that LayoutLines and
            // FinishResult act on.
            result.htl = wordScanner.ReadRest();
        }

        wordScanner.Close();
        result.htk = lines.ToArray();
        lines.Clear();
        return result;
    }

    /// <summary>
    /// Stores the measured width in TextLine.Height, the field that TrimLine and FillLines read as
    /// the width. It grows the result's height by one font line and widens it to the widest piece.
    /// </summary>
    private void AddLine(TextLine2 result, System.Collections.Generic.List<TextLine> lines, string text, float width, Spire.Layouting.TextLineType lineType)
    {
        if (result == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("sink", 17));
        }

        if (lines == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("sink", 17));
        }

        if (text == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("sink", 17));
        }

        TextLine item = default(TextLine);
        item.Text = text;
        item.Height = width;
        item.LineType = lineType;
        lines.Add(item);
        System.Drawing.SizeF size = result.htm;
        size.Height += GetLineHeight();
        size.Width = Math.Max(size.Width, width);
        result.htm = size;
    }

    /// <summary>
    /// Trims the whitespace at a piece's edges according to the format flags, then re-measures the
    /// piece only when trimming changed its length.
    /// </summary>
    private TextLine TrimLine(TextLine line, bool firstLine)
    {
        string text = line.Text;
        float width = line.Height;
        // Only pieces without the first-paragraph-line flag lose leading whitespace. For
        // right-to-left text, the opposite end is trimmed instead.
        bool trimStart = (line.LineType & Spire.Layouting.TextLineType.FirstParagraphLine) == 0;
        bool leftToRight = format == null || format.FormatFlags != System.Drawing.StringFormatFlags.DirectionRightToLeft;
        char[] spaces = TextScanner.Whitespace;

        if (trimStart)
        {
            text = leftToRight ? text.TrimStart(spaces) : text.TrimEnd(spaces);
        }

        // Trailing spaces are removed unless the flags are exactly MeasureTrailingSpaces.
        bool trimEnd = format == null || format.FormatFlags != System.Drawing.StringFormatFlags.MeasureTrailingSpaces;

        if (trimEnd)
        {
            // A blank first paragraph line is replaced by a single space rather than emptied, so
            // the piece keeps some text to measure.
            if ((line.LineType & Spire.Layouting.TextLineType.FirstParagraphLine) > 0 && TextScanner.IsBlank(text))
            {
                text = new string(' ', 1);
            }
            else
            {
                text = leftToRight ? text.TrimEnd(spaces) : text.TrimStart(spaces);
            }
        }

        if (text.Length != line.Text.Length)
        {
            width = MeasureWidth(text);

            // A first paragraph line gets its indent back after re-measuring, because MeasureWidth
            // does not include it.
            if ((line.LineType & Spire.Layouting.TextLineType.FirstParagraphLine) > 0)
            {
                width += GetLineIndent(firstLine);
            }
        }

        line.Text = text;
        line.Height = width;
        return line;
    }

    /// <summary>
    /// Measures the text with GDI+ in an unbounded box, then applies the owner TextRange's width
    /// rules.
    /// </summary>
    private float MeasureWidth(string text)
    {
        System.Drawing.SizeF size = graphics.MeasureString(text, font, new System.Drawing.SizeF(float.MaxValue, float.MaxValue), format);
        float width = size.Width;

        if (owner != null && owner is WelriTec.Fields.TextRange)
        {
            WelriTec.Fields.TextRange textRange = owner as WelriTec.Fields.TextRange;

            // The balanced single-byte and double-byte width setting hands the whole measurement
            // to the resolver, and scale and spacing are then not applied here.
            if (textRange.IsBalanceWidthCharOfSingleByteAndDoubleByte)
            {
                size = GetLayoutEngine().MeasureText(textRange, text);
                width = size.Width;
            }
            else
            {
                // Scale applies only when positive and not 1. For example, a width of 100 at scale
                // 0.8 becomes 80. Character spacing is then applied to the scaled width.
                if (textRange.CharacterFormat.TextScaleEx != 1f && textRange.CharacterFormat.TextScaleEx > 0f)
                {
                    width *= textRange.CharacterFormat.TextScaleEx;
                }

                if (textRange.CharacterFormat.CharacterSpacing != 0f)
                {
                    width = GetLayoutEngine().rqy(width, text.Length, textRange.CharacterFormat.CharacterSpacing);
                }
            }

            // Only when the text is the whole text range starting at position 0 in a paragraph is
            // the paragraph element's extra width added once.
            if (textRange.StartPos == 0 && text == textRange.Text && textRange.OwnerParagraph != null)
            {
                WelriTec.Documents.Paragraph.k element = ((LayoutItem)textRange.OwnerParagraph).__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.k;
                width += element.cea();
            }
        }

        // A zero width for multi-character text when not wrapping is measured again by character
        // range, rounded up to whole pixels.
        if (width == 0f && !wrapping && text.Length > 1)
        {
            System.Drawing.Size textSize = MeasureTextSize(text, font);
            width = textSize.Width;
        }

        return width;
    }

    /// <summary>
    /// The indent starts at zero and, with a format and a positive width, is capped at the layout
    /// width.
    /// </summary>
    private float GetLineIndent(bool firstLine)
    {
        float indent = 0f;

        if (format != null && layoutSize.Width > 0f)
        {
            indent = Math.Min(layoutSize.Width, indent);
        }

        return indent;
    }

    private System.Drawing.StringTrimming GetTrimming()
    {
        // Without a format, word trimming is assumed, which LayoutLine treats as breaking at whole
        // words.
        System.Drawing.StringTrimming result = ((format != null) ? format.Trimming : System.Drawing.StringTrimming.Word);
        return result;
    }
}
