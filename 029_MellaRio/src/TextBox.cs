/*
 * Lays out a list of styled text runs inside a rectangle and draws them on a Canvas. The
 * constructor copies the runs from an IRichTextSink. Layout splits the runs at newline characters
 * and measures each piece, then wraps the pieces into lines that fit the bounds. It then shifts
 * the lines horizontally and vertically according to the CellStyle3 alignment, lines up the
 * baselines of runs of different heights, and returns the union of the text runs' bounds. DrawRuns
 * runs Layout first if it has not completed, then draws each Text run at its computed location;
 * measurement combines Canvas.MeasureString with pixel scans of a small offscreen bitmap.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal class TextBox
{
    /// <summary>
    /// Rendering target captured by Layout; Measure(string, Font) and FontHeight read it, so
    /// measuring only works once Layout has assigned it.
    /// </summary>
    private Canvas context;

    /// <summary>
    /// Layout area in caller coordinates: wrapping starts at its Location and breaks lines at its
    /// Right edge, and the alignment offsets are computed from its Width and Height.
    /// </summary>
    private RectangleF bounds;

    private CellStyle3 style;

    private Font defaultFont;

    /// <summary>
    /// Height of a lone newline in defaultFont times heightScale, set in Layout; it is the line
    /// advance used when no run on the current line has supplied a height.
    /// </summary>
    private float lineHeight;

    /// <summary>
    /// Multiplier applied to measured run widths in SplitLines; the shorter constructors pass 1.
    /// </summary>
    private float widthScale;

    /// <summary>
    /// Multiplier applied to measured run heights, to lineHeight and to the baseline shifts; the
    /// shorter constructors pass 1.
    /// </summary>
    private float heightScale;

    /// <summary>
    /// Working list of TextElement runs, which Layout splits, inserts into and rewrites in place,
    /// so calling Layout again starts from the already split and wrapped list.
    /// </summary>
    private ArrayList runs;

    /// <summary>
    /// Set only when Layout runs to its end; the early returns for no area or no runs leave it
    /// false, so DrawRuns calls Layout again each time.
    /// </summary>
    private bool laidOut;

    /// <summary>
    /// Converts the integer rectangle to a RectangleF and delegates with both scales at 1.
    /// </summary>
    public TextBox(Rectangle rect, CellStyle3 style, IRichTextSink source, Font font)
        : this(new RectangleF(rect.X, rect.Y, rect.Width, rect.Height), style, source, font)
    {
    }

    public TextBox(RectangleF rect, CellStyle3 style, IRichTextSink source, Font font)
        : this(rect, style, source, font, 1f, 1f)
    {
    }

    /// <summary>
    /// Insertions and removals during layout act on this ArrayList rather than on source; every
    /// entry is later cast to TextElement, so each source item must be one.
    /// </summary>
    public TextBox(RectangleF rect, CellStyle3 style, IRichTextSink source, Font font, float widthScale, float heightScale)
    {
        bounds = rect;
        this.style = style;
        runs = new ArrayList();
        // Copies entries one at a time through the sink's Count and indexer, keeping their order.
        for (int i = 0; i < source.Count; i++)
        {
            runs.Add(source[i]);
        }
        defaultFont = font;
        this.widthScale = widthScale;
        this.heightScale = heightScale;
    }

    /// <summary>
    /// Runs the full pipeline (split and measure, wrap, align, baseline) over runs and returns the
    /// smallest rectangle holding every Text run after alignment.
    /// </summary>
    public RectangleF Layout(Canvas renderContext)
    {
        // A box with zero or negative width or height returns before context is captured, leaving
        // laidOut false.
        if (!HasArea())
        {
            return RectangleF.Empty;
        }

        context = renderContext;
        // The newline height is measured before the empty-list check, so context and lineHeight
        // are set even when there are no runs.
        lineHeight = context.MeasureString("\n", defaultFont).Height * heightScale;
        if (runs == null || runs.Count <= 0)
        {
            return RectangleF.Empty;
        }

        // Must precede Wrap: Wrap needs every run's Size measured and every newline turned into
        // its own Empty or LineBreak run.
        SplitLines(runs);

        // Every branch wraps first and aligns baselines last. Any horizontal value other than Near
        // or Center right-aligns (center false), and any vertical value other than Near or Far
        // centers (center true), while Near vertical leaves lines at the top. Example: Center
        // vertical with Far horizontal runs Wrap, AlignHorizontally(false), AlignVertically(true),
        // then AlignBaselines.
        if (style.VerticalAlignment() == StringAlignment.Near)
        {
            if (style.HorizontalAlignment() == StringAlignment.Near)
            {
                Wrap(runs);
                AlignBaselines(runs);
            }
            else if (style.HorizontalAlignment() != StringAlignment.Center)
            {
                Wrap(runs);
                AlignHorizontally(runs, false);
                AlignBaselines(runs);
            }
            else
            {
                Wrap(runs);
                AlignHorizontally(runs, true);
                AlignBaselines(runs);
            }
        }
        else if (style.VerticalAlignment() != StringAlignment.Far)
        {
            if (style.HorizontalAlignment() == StringAlignment.Near)
            {
                Wrap(runs);
                AlignVertically(runs, true);
                AlignBaselines(runs);
            }
            else if (style.HorizontalAlignment() != StringAlignment.Center)
            {
                Wrap(runs);
                AlignHorizontally(runs, false);
                AlignVertically(runs, true);
                AlignBaselines(runs);
            }
            else
            {
                Wrap(runs);
                AlignHorizontally(runs, true);
                AlignVertically(runs, true);
                AlignBaselines(runs);
            }
        }
        else
        {
            if (style.HorizontalAlignment() == StringAlignment.Near)
            {
                Wrap(runs);
                AlignVertically(runs, false);
                AlignBaselines(runs);
            }
            else if (style.HorizontalAlignment() != StringAlignment.Center)
            {
                Wrap(runs);
                AlignHorizontally(runs, false);
                AlignVertically(runs, false);
                AlignBaselines(runs);
            }
            else
            {
                Wrap(runs);
                AlignHorizontally(runs, true);
                AlignVertically(runs, false);
                AlignBaselines(runs);
            }
        }

        // The union covers Text runs only; Empty and LineBreak runs are ignored. With no Text run,
        // all four edges stay 0 and the result is an empty rectangle at the origin.
        float left = 0f, top = 0f, bottom = 0f, right = 0f;
        bool first = true;
        for (int i = 0; i < runs.Count; i++)
        {
            TextElement run = (TextElement)runs[i];
            if (run.Kind() != RunKind3.Text)
            {
                continue;
            }

            if (first)
            {
                left = run.Bounds.Left;
                top = run.Bounds.Top;
                right = run.Bounds.Right;
                bottom = run.Bounds.Bottom;
                first = false;
                continue;
            }

            if (run.Bounds.Left < left)
            {
                left = run.Bounds.Left;
            }

            if (run.Bounds.Top < top)
            {
                top = run.Bounds.Top;
            }

            if (run.Bounds.Right > right)
            {
                right = run.Bounds.Right;
            }

            if (run.Bounds.Bottom > bottom)
            {
                bottom = run.Bounds.Bottom;
            }
        }

        // Marks the layout as complete so DrawRuns does not repeat it.
        laidOut = true;
        return new RectangleF(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Draws each Text run in its own font and color; Empty and LineBreak runs produce no output.
    /// </summary>
    public void DrawRuns(Canvas renderContext)
    {
        if (!laidOut)
        {
            Layout(renderContext);
        }

        foreach (TextElement run in runs)
        {
            if (run.Kind() != RunKind3.Text)
            {
                continue;
            }

            // Before drawing, X is reduced by the font's leading, meaning line spacing minus cell
            // ascent and descent, each scaled from design units to the rounded font height.
            // Example: height 20 and em 2048 with ascent 1854, descent 434 and spacing 2355 gives
            // 23.00 - 18.11 - 4.24, about 0.66 pixels to the left.
            Font font = run.Font();
            float ascent = FontHeight(font) * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            float descent = FontHeight(font) * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            float lineSpacing = FontHeight(font) * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            run.Bounds.X -= lineSpacing - ascent - descent;
            // GenericTypographic drops the default glyph padding, matching the typographic format
            // used when Measure sized the runs.
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            context.DrawString(run.Text(), run.Font(), new SolidBrush(run.Color()), run.Bounds.Location, format);
        }
    }

    /// <summary>
    /// True only when both width and height are strictly positive.
    /// </summary>
    private bool HasArea()
    {
        if (bounds.Width <= 0f)
        {
            return false;
        }

        if (bounds.Height <= 0f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The first pass splits each run's text at "\n". Each non-empty piece becomes a Text run and
    /// each gap between pieces becomes an Empty run, all inserted before the original, which is
    /// then removed. Example: "ab\ncd" becomes Text "ab", Empty, Text "cd", and "\n" alone becomes
    /// a single Empty run. Runs without a newline keep their kind and text.
    /// </summary>
    private void SplitLines(ArrayList list)
    {
        Regex splitter = new Regex("\n");
        for (int i = 0; i < list.Count; i++)
        {
            TextElement run = (TextElement)list[i];
            string[] parts = splitter.Split(run.Text());
            if (parts.Length <= 1)
            {
                continue;
            }

            for (int j = 0; j < parts.Length; j++)
            {
                if (parts[j] != "")
                {
                    TextElement value = new TextElement(parts[j], run.Font(), run.Color(), RunKind3.Text);
                    // Inserting at i and advancing i keeps the new runs in order ahead of the
                    // original, which stays at index i until RemoveAt drops it; the i-- after
                    // removal makes the loop's i++ land on the next unprocessed run.
                    list.Insert(i, value);
                    i++;
                }

                if (j == parts.Length - 1)
                {
                    break;
                }

                TextElement empty = new TextElement("", run.Font(), run.Color(), RunKind3.Empty);
                list.Insert(i, empty);
                i++;
            }

            list.RemoveAt(i);
            i--;
        }

        // The second pass uses the same insert-then-remove pattern per newline match: text before
        // a match becomes a Text run, and the match itself becomes a LineBreak run holding the
        // matched characters.
        Regex breaks = new Regex("\n");
        for (int i = 0; i < list.Count; i++)
        {
            TextElement run = (TextElement)list[i];
            MatchCollection matchCollection = breaks.Matches(run.Text());
            if (matchCollection.Count <= 0)
            {
                continue;
            }

            int start = 0;
            for (int j = 0; j < matchCollection.Count; j++)
            {
                if (matchCollection[j].Index > start)
                {
                    string text = run.Text().Substring(start, matchCollection[j].Index - start);
                    TextElement value = new TextElement(text, run.Font(), run.Color(), RunKind3.Text);
                    list.Insert(i, value);
                    i++;
                }

                TextElement lineBreak = new TextElement(matchCollection[j].Value, run.Font(), run.Color(), RunKind3.LineBreak);
                list.Insert(i, lineBreak);
                i++;
                start = matchCollection[j].Index + matchCollection[j].Value.Length;

                // Text after the last match is added only when at least one character remains, so
                // a run ending in a newline gets no empty trailing Text run.
                if (j == matchCollection.Count - 1 && start <= run.Text().Length - 1)
                {
                    string tail = run.Text().Substring(start, run.Text().Length - start);
                    TextElement value = new TextElement(tail, run.Font(), run.Color(), RunKind3.Text);
                    list.Insert(i, value);
                    i++;
                }
            }

            list.RemoveAt(i);
            i--;
        }

        // Empty runs are sized as a newline in their own font, so a blank line still has a height.
        // Every size is scaled by widthScale and heightScale, and Measure reads context, so this
        // only works after Layout has captured it.
        for (int i = 0; i < list.Count; i++)
        {
            TextElement run = (TextElement)list[i];
            if (run.Kind() == RunKind3.Empty)
            {
                SizeF size = Measure("\n", run.Font());
                size.Width *= widthScale;
                size.Height *= heightScale;
                run.Size = size;
            }
            else
            {
                SizeF size = Measure(run.Text(), run.Font());
                size.Width *= widthScale;
                size.Height *= heightScale;
                run.Size = size;
            }
        }
    }

    /// <summary>
    /// Returns {head, rest}, cutting at the first prefix whose measured width exceeds width. Null
    /// or empty text gives two empty strings, and a single character is never cut. If no prefix
    /// exceeds width, the loop never assigns and both entries stay null.
    /// </summary>
    private string[] SplitAt(string text, float width, Font font)
    {
        if (text == null || text.Length < 1)
        {
            return new string[2]
            {
                "",
                ""
            };
        }

        string[] array = new string[2];
        if (text.Length == 1)
        {
            return new string[2]
            {
                text,
                ""
            };
        }

        for (int i = 1; i <= text.Length; i++)
        {
            if (Measure(text.Substring(0, i), font).Width > width)
            {
                array[0] = text.Substring(0, i - 1);
                // For i above 2, the rest starts one character before the head ends, so that
                // character is in both halves. Example: "abcd" with prefix "abc" too wide (i = 3)
                // gives head "ab" and rest "bcd". For i of 1 or 2, the rest starts at i - 1.
                array[1] = text.Substring((i - 2 > 0) ? (i - 2) : (i - 1));
                break;
            }
        }

        return array;
    }

    /// <summary>
    /// Uses the captured context and a very large layout area, so the measured text is not wrapped
    /// by the measurement itself.
    /// </summary>
    private SizeF Measure(string text, Font font)
    {
        return Measure(context, text, font, new SizeF(2.1474836E+09f, 2.1474836E+09f));
    }

    private SizeF Measure(Canvas renderContext, string text, Font font, SizeF layoutArea)
    {
        // The device font height is rounded up to whole units; null or empty text measures as zero
        // width and one line of that height.
        int fontHeight = (int)Math.Ceiling((double)renderContext.Device().GetFontHeight(font));
        if (text == null || text.Length == 0)
        {
            return new SizeF(0f, fontHeight);
        }

        // Any whitespace character sends text here, measured with MeasureTrailingSpaces; a height
        // above 1.5 font heights means the text spans several lines, and that size is returned
        // unchanged.
        Regex regex = new Regex("\\s");
        if (regex.IsMatch(text) || regex.IsMatch(text.Substring(text.Length - 1)))
        {
            SizeF measured = renderContext.MeasureString(text, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            if (measured.Height > fontHeight * 1.5f)
            {
                return measured;
            }

            // A single-line width is found by measuring the text between two copies of a backtick
            // pad and subtracting twice the pad's own width, which counts edge spaces between
            // visible glyphs. Example: pad 12 and padded 40 give 16. A zero or negative difference
            // falls back to a fifth of the font height.
            string pad = "```";
            string padded = pad + text + pad;
            SizeF unbounded = new SizeF(2.1474836E+09f, 2.1474836E+09f);
            SizeF padSize = Measure(renderContext, pad, font, unbounded);
            SizeF paddedSize = Measure(renderContext, padded, font, unbounded);
            float innerWidth;
            if (paddedSize.Width - 2f * padSize.Width > 0f)
            {
                innerWidth = paddedSize.Width - 2f * padSize.Width;
            }
            else
            {
                innerWidth = fontHeight / 5f;
            }

            return new SizeF(innerWidth, measured.Height);
        }

        // Text without whitespace is measured typographically. If it fits on one line (under 1.5
        // font heights), a tab is appended, the layout width grows by one font height, and
        // hasSuffix records that the measured string now ends in a tab.
        StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
        stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF sizeF = renderContext.MeasureString(text, font, layoutArea, stringFormat);
        bool hasSuffix = false;
        if (sizeF.Height < fontHeight * 1.5f)
        {
            text += "\t";
            layoutArea.Width += fontHeight;
            sizeF = renderContext.MeasureString(text, font, layoutArea, stringFormat);
            hasSuffix = true;
        }

        // A zero height or a width under one pixel returns the raw measurement without any pixel
        // scanning.
        int height = (int)Math.Ceiling((double)sizeF.Height);
        if (height < 1)
        {
            return sizeF;
        }

        if (sizeF.Width < 1f)
        {
            return sizeF;
        }

        // The scratch bitmap is a tenth of the measured width (at least 10 pixels) and one text
        // height tall. Text is drawn so its measured right end sits at the bitmap's right edge, so
        // only the strip near the end of the text is scanned. Example: width 250 gives a 25-pixel
        // bitmap.
        int bitmapWidth = (int)(sizeF.Width * 0.1);
        if (bitmapWidth < 10)
        {
            bitmapWidth = 10;
        }

        Bitmap bitmap = new Bitmap(bitmapWidth, height);
        Graphics graphics = Graphics.FromImage(bitmap);
        float width = (int)Math.Ceiling((double)sizeF.Width);
        // Scans columns leftward along the row at half the font height, decrementing textRight
        // before testing each column until the first non-white pixel, so textRight ends near the
        // right edge of the last inked glyph.
        if (hasSuffix)
        {
            float textRight = width;
            graphics.Clear(Color.White);
            graphics.DrawString(text, font, Brushes.Black, bitmapWidth - textRight, 0f, stringFormat);
            for (int x = bitmapWidth - 1; x >= 0; x--)
            {
                textRight--;
                if (bitmap.GetPixel(x, fontHeight / 2).R != 255)
                {
                    break;
                }
            }

            // A second tab is appended and the scan repeated on the same bitmap.
            text += "\t";
            SizeF suffixed = renderContext.MeasureString(text, font, layoutArea, stringFormat);
            int suffixBitmapWidth = (int)(sizeF.Width * 0.1);
            if (suffixBitmapWidth < 10)
            {
                suffixBitmapWidth = 10;
            }

            // suffixBitmapWidth is computed from the same sizeF, so it equals bitmapWidth and the
            // scan stays inside the bitmap.
            float suffixRight = (int)Math.Ceiling((double)suffixed.Width);
            graphics.Clear(Color.White);
            graphics.DrawString(text, font, Brushes.Black, suffixBitmapWidth - suffixRight, 0f, stringFormat);
            for (int x = suffixBitmapWidth - 1; x >= 0; x--)
            {
                suffixRight--;
                if (bitmap.GetPixel(x, fontHeight / 2).R != 255)
                {
                    break;
                }
            }

            // The width subtracts half the gap between the two scans from the first result.
            // Example: textRight 100 and suffixRight 140 give 100 - 20 = 80.
            width = textRight - (suffixRight - textRight) / 2f;
        }
        else
        {
            // Multi-line text is drawn into a rectangle ending at the bitmap's right edge, and
            // whole columns are scanned leftward. width drops by one per column and regains one at
            // the first column with any non-white pixel, which trims trailing blank columns. If
            // every column is blank, width ends reduced by bitmapWidth.
            graphics.Clear(Color.White);
            RectangleF layoutRectangle = new RectangleF(bitmapWidth - width, 0f, width, height);
            graphics.DrawString(text, font, Brushes.Black, layoutRectangle, stringFormat);
            for (int x = bitmapWidth - 1; x >= 0; x--)
            {
                width--;
                bool blank = true;
                for (int y = 0; y < height; y++)
                {
                    if (bitmap.GetPixel(x, y).R != 255)
                    {
                        blank = false;
                        break;
                    }
                }

                if (!blank)
                {
                    width++;
                    break;
                }
            }
        }

        // The returned height is the measured height rounded up, not the scanned ink height.
        bitmap.Dispose();
        graphics.Dispose();
        return new SizeF(width, height);
    }

    /// <summary>
    /// Flows runs left to right from bounds.Location, starting a new line at bounds.X when a run
    /// would pass bounds.Right. lineMax holds the tallest run on the current line, with
    /// float.MinValue meaning none yet, and each advance uses it or falls back to lineHeight. A
    /// Text run that does not fit is cut with SplitAt: the head is inserted before it and the run
    /// keeps the rest, so the loop's next step returns to the shortened run.
    /// </summary>
    private void Wrap(ArrayList list)
    {
        PointF position = bounds.Location;
        float lineMax = float.MinValue;

        for (int index = 0; index < list.Count; index++)
        {
            TextElement run = (TextElement)list[index];
            // Space left on the current line, recomputed from position for every run.
            float remaining = bounds.Right - position.X;

            // An Empty run spans the full box width on its own row and ends the line, advancing by
            // the line's tallest run or, on an otherwise blank line, by its own height.
            if (run.Kind() == RunKind3.Empty)
            {
                run.Bounds = new RectangleF(bounds.X, position.Y, bounds.Width, run.Size.Height);
                position.X = bounds.X;
                position.Y = position.Y + ((lineMax == float.MinValue) ? run.Size.Height : lineMax);
                lineMax = float.MinValue;
                continue;
            }

            // A LineBreak that fits is placed inline. One that does not fit is clipped to the
            // space left and forces a new line.
            if (run.Kind() == RunKind3.LineBreak)
            {
                if (run.Size.Width < remaining)
                {
                    run.Bounds.Location = position;
                    run.Bounds.Size = run.Size;
                    position.X += run.Size.Width;
                }
                else
                {
                    run.Size.Width = remaining;
                    run.Bounds.Location = position;
                    run.Bounds.Size = run.Size;
                    position.X = bounds.X;
                    position.Y = position.Y + ((lineMax == float.MinValue) ? lineHeight : lineMax);
                    lineMax = float.MinValue;
                }

                continue;
            }

            // Runs of any other kind get no bounds and do not move the position.
            if (run.Kind() != RunKind3.Text)
            {
                continue;
            }

            TextElement previous = null;
            TextElement next = null;
            if (index > 0)
            {
                previous = (TextElement)list[index - 1];
            }

            if (index + 1 < list.Count)
            {
                next = (TextElement)list[index + 1];
            }

            // A Text run right after a LineBreak starts a group: the widths of the consecutive
            // Text runs from here are summed to test whether the group fits together.
            if (previous != null && previous.Kind() == RunKind3.LineBreak)
            {
                if (run.Size.Width <= remaining)
                {
                    // end stops at the first non-Text run, or at the run whose width pushes total
                    // past remaining, whose width then stays in total. Example: remaining 100 with
                    // widths 40, 30 and 50 leaves end at the third run and total 120.
                    float total = run.Size.Width;
                    int end = index + 1;
                    while (end < list.Count)
                    {
                        next = (TextElement)list[end];
                        if (next.Kind() != RunKind3.Text)
                        {
                            break;
                        }

                        total += next.Size.Width;
                        if (total > remaining)
                        {
                            break;
                        }

                        end++;
                    }

                    // The group fits with room to spare, so its runs are placed side by side;
                    // index-- undoes the for loop's last increment so the outer loop resumes at
                    // end.
                    if (total < remaining)
                    {
                        for (; index < end; index++)
                        {
                            next = (TextElement)list[index];
                            next.Bounds.Location = position;
                            next.Bounds.Size = next.Size;
                            if (lineMax < next.Size.Height)
                            {
                                lineMax = next.Size.Height;
                            }

                            position.X += next.Size.Width;
                        }

                        index--;
                        continue;
                    }

                    // The group exactly fills the space: its runs are placed the same way, then Y
                    // advances by the height of the last run placed and lineMax is cleared.
                    if (total == remaining)
                    {
                        for (; index < end; index++)
                        {
                            next = (TextElement)list[index];
                            next.Bounds.Location = position;
                            next.Bounds.Size = next.Size;
                            if (lineMax < next.Size.Height)
                            {
                                lineMax = next.Size.Height;
                            }

                            position.X += next.Size.Width;
                        }

                        index--;
                        position.Y += next.Size.Height;
                        lineMax = float.MinValue;
                        continue;
                    }

                    if (remaining != bounds.Right - position.X)
                    {
                        position.X = bounds.X;
                        position.Y = position.Y + ((lineMax == float.MinValue) ? lineHeight : lineMax);
                        lineMax = float.MinValue;
                        index--;
                        continue;
                    }

                    // The group overflows: runs are placed one by one while remaining shrinks. A
                    // run that overflows after other content wraps to a new line and ends the
                    // group. One that overflows at the start of a line is cut with SplitAt at the
                    // full box width.
                    for (; index < end; index++)
                    {
                        next = (TextElement)list[index];
                        remaining -= next.Size.Width;
                        if (remaining < 0f)
                        {
                            if (position.X != bounds.X)
                            {
                                position.X = bounds.X;
                                position.Y = position.Y + ((lineMax == float.MinValue) ? lineHeight : lineMax);
                                lineMax = float.MinValue;
                                break;
                            }

                            // The head is inserted with the width that was left, the run keeps the
                            // remainder and is measured again, and the lines below then place the
                            // shortened run at the start of the next line.
                            string[] parts = SplitAt(next.Text(), bounds.Width, next.Font());
                            TextElement head = new TextElement(parts[0], next.Font(), next.Color(), RunKind3.Text);
                            head.Bounds = new RectangleF(position, new SizeF(remaining, next.Size.Height));
                            head.Size = head.Bounds.Size;
                            list.Insert(index, head);
                            next.SetText(parts[1]);
                            next.Size = Measure(next.Text(), next.Font());
                            if (lineMax < next.Size.Height)
                            {
                                lineMax = next.Size.Height;
                            }

                            position.X = bounds.X;
                            position.Y = position.Y + ((lineMax == float.MinValue) ? lineHeight : lineMax);
                            lineMax = float.MinValue;
                        }

                        next.Bounds.Location = position;
                        next.Bounds.Size = next.Size;
                        if (lineMax < next.Size.Height)
                        {
                            lineMax = next.Size.Height;
                        }

                        position.X += next.Size.Width;
                    }

                    continue;
                }

                // A run after a LineBreak that does not fit in the space left moves to a new line
                // first, and lineMax is seeded with its height.
                position.X = bounds.X;
                position.Y = position.Y + ((lineMax == float.MinValue) ? lineHeight : lineMax);
                lineMax = run.Size.Height;
                remaining = bounds.Right - position.X;
                if (run.Size.Width < remaining)
                {
                    run.Bounds.Location = position;
                    run.Bounds.Size = run.Size;
                    position.X += run.Size.Width;
                    continue;
                }

                if (run.Size.Width == remaining)
                {
                    run.Bounds.Location = position;
                    run.Bounds.Size = run.Size;
                    position.X = bounds.X;
                    position.Y = position.Y + ((lineMax == float.MinValue) ? lineHeight : lineMax);
                    lineMax = float.MinValue;
                    continue;
                }

                // position is at bounds.X here, so remaining equals the full box width when
                // cutting.
                string[] pieces = SplitAt(run.Text(), remaining, run.Font());
                TextElement first = new TextElement(pieces[0], run.Font(), run.Color(), RunKind3.Text);
                first.Bounds = new RectangleF(position, new SizeF(remaining, run.Size.Height));
                first.Size = first.Bounds.Size;
                list.Insert(index, first);
                run.SetText(pieces[1]);
                run.Size = Measure(run.Text(), run.Font());
                if (lineMax < run.Size.Height)
                {
                    lineMax = run.Size.Height;
                }

                position.X = bounds.X;
                position.Y = position.Y + ((lineMax == float.MinValue) ? lineHeight : lineMax);
                lineMax = float.MinValue;
                continue;
            }

            // An ordinary Text run that fits is placed inline and raises lineMax if it is taller.
            if (run.Size.Width < remaining)
            {
                run.Bounds.Location = position;
                run.Bounds.Size = run.Size;
                if (lineMax < run.Size.Height)
                {
                    lineMax = run.Size.Height;
                }

                position.X += run.Size.Width;
                continue;
            }

            // A run that exactly fills the line is placed and then ends the line.
            if (run.Size.Width == remaining)
            {
                run.Bounds.Location = position;
                run.Bounds.Size = run.Size;
                if (lineMax < run.Size.Height)
                {
                    lineMax = run.Size.Height;
                }

                position.X += run.Size.Width;
                position.Y = position.Y + ((lineMax == float.MinValue) ? lineHeight : lineMax);
                lineMax = float.MinValue;
                continue;
            }

            // Otherwise the run is cut at the space left: the head is inserted with the leftover
            // width, the run keeps the rest and is measured again, and a new line starts before
            // the loop returns to it.
            string[] array = SplitAt(run.Text(), remaining, run.Font());
            TextElement part = new TextElement(array[0], run.Font(), run.Color(), RunKind3.Text);
            part.Bounds = new RectangleF(position, new SizeF(remaining, run.Size.Height));
            part.Size = part.Bounds.Size;
            list.Insert(index, part);
            run.SetText(array[1]);
            run.Size = Measure(run.Text(), run.Font());
            if (lineMax < run.Size.Height)
            {
                lineMax = run.Size.Height;
            }

            position.X = bounds.X;
            position.Y = position.Y + ((lineMax == float.MinValue) ? lineHeight : lineMax);
            lineMax = float.MinValue;
        }
    }

    /// <summary>
    /// Finds lines by watching for a run whose Y is greater than the previous run's. It sums the
    /// widths of Text and LineBreak runs on each line, skipping Empty runs, and removes the widths
    /// of LineBreak runs after the line's last Text run. It then shifts the line's Text runs right
    /// by the free space, or by half of it when center is true. Example: box width 200 and line
    /// width 150 give an offset of 50, or 25 when centered.
    /// </summary>
    private void AlignHorizontally(ArrayList list, bool center)
    {
        int lineStart = 0;
        float lineY = float.MaxValue;
        float lineWidth = 0f;

        for (int index = 0; index < list.Count; index++)
        {
            TextElement run = (TextElement)list[index];
            if (run.Kind() == RunKind3.Empty)
            {
                continue;
            }

            // lineY starts at float.MaxValue, so the first run never closes a line.
            if (run.Bounds.Y > lineY)
            {
                for (int j = index - 1; j > lineStart; j--)
                {
                    TextElement tail = (TextElement)list[j];
                    if (tail.Kind() == RunKind3.Text)
                    {
                        break;
                    }

                    if (tail.Kind() == RunKind3.LineBreak)
                    {
                        lineWidth -= tail.Size.Width;
                    }
                }

                float offset = 0f;
                if (!center)
                {
                    offset = bounds.Width - lineWidth;
                }
                else
                {
                    offset = (bounds.Width - lineWidth) / 2f;
                }

                for (int j = lineStart; j < index; j++)
                {
                    TextElement item = (TextElement)list[j];
                    if (item.Kind() == RunKind3.Text)
                    {
                        item.Bounds.X += offset;
                    }
                }

                lineWidth = 0f;
                lineStart = index;
            }

            lineWidth += run.Size.Width;
            lineY = run.Bounds.Y;
        }

        // The last line has no following run to close it, so it is trimmed and shifted here in the
        // same way.
        for (int j = list.Count - 1; j > lineStart; j--)
        {
            TextElement tail = (TextElement)list[j];
            if (tail.Kind() == RunKind3.Text)
            {
                break;
            }

            if (tail.Kind() == RunKind3.LineBreak)
            {
                lineWidth -= tail.Size.Width;
            }
        }

        float lastOffset = 0f;
        if (!center)
        {
            lastOffset = bounds.Width - lineWidth;
        }
        else
        {
            lastOffset = (bounds.Width - lineWidth) / 2f;
        }

        for (int j = lineStart; j < list.Count; j++)
        {
            TextElement item = (TextElement)list[j];
            if (item.Kind() == RunKind3.Text)
            {
                item.Bounds.X += lastOffset;
            }
        }
    }

    /// <summary>
    /// For each line of Text runs whose heights differ, every run except the tallest moves down by
    /// the tallest font's ascent minus its own ascent, less the tallest font's leading, times
    /// heightScale. Example: tallest ascent 18 with leading 1 and a smaller ascent of 12 gives a
    /// shift of 5 times heightScale. Lines of uniform height are left as they are.
    /// </summary>
    private void AlignBaselines(ArrayList list)
    {
        int lineStart = 0;
        float minHeight = float.MaxValue;
        float maxHeight = float.MinValue;
        float lineY = float.MaxValue;
        TextElement tallest = null;

        for (int index = 0; index < list.Count; index++)
        {
            TextElement run = (TextElement)list[index];
            if (run.Kind() != RunKind3.Text)
            {
                continue;
            }

            // A Y greater than the previous Text run's closes the line made of runs lineStart to
            // index - 1.
            if (run.Bounds.Y > lineY)
            {
                if (minHeight != maxHeight)
                {
                    Font tallFont = tallest.Font();
                    float ascent = FontHeight(tallFont) * tallFont.FontFamily.GetCellAscent(tallFont.Style) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
                    float descent = FontHeight(tallFont) * tallFont.FontFamily.GetCellDescent(tallFont.Style) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
                    float lineSpacing = FontHeight(tallFont) * tallFont.FontFamily.GetLineSpacing(tallFont.Style) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
                    float leading = lineSpacing - ascent - descent;
                    for (int j = lineStart; j < index; j++)
                    {
                        TextElement item = (TextElement)list[j];
                        if (item.Kind() != RunKind3.Text || item == tallest)
                        {
                            continue;
                        }

                        Font itemFont = item.Font();
                        float itemAscent = FontHeight(itemFont) * itemFont.FontFamily.GetCellAscent(itemFont.Style) / itemFont.FontFamily.GetEmHeight(itemFont.Style);
                        item.Bounds.Y += (ascent - itemAscent - leading) * heightScale;
                    }
                }

                // maxHeight is reset here before the current run is compared, so the first run of
                // each line becomes tallest and tallest never refers to an earlier line.
                lineStart = index;
                minHeight = float.MaxValue;
                maxHeight = float.MinValue;
            }

            lineY = run.Bounds.Y;
            if (run.Size.Height < minHeight)
            {
                minHeight = run.Size.Height;
            }

            if (run.Size.Height > maxHeight)
            {
                maxHeight = run.Size.Height;
                tallest = run;
            }
        }

        // The final line is processed after the loop; these guards skip a uniform line and a list
        // with no Text runs.
        if (minHeight == maxHeight)
        {
            return;
        }

        if (minHeight == float.MaxValue)
        {
            return;
        }

        if (maxHeight == float.MinValue)
        {
            return;
        }

        if (tallest == null)
        {
            return;
        }

        Font lastFont = tallest.Font();
        float lastAscent = FontHeight(lastFont) * lastFont.FontFamily.GetCellAscent(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
        float lastDescent = FontHeight(lastFont) * lastFont.FontFamily.GetCellDescent(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
        float lastLineSpacing = FontHeight(lastFont) * lastFont.FontFamily.GetLineSpacing(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
        float lastLeading = lastLineSpacing - lastAscent - lastDescent;
        for (int j = lineStart; j < list.Count; j++)
        {
            TextElement item = (TextElement)list[j];
            if (item.Kind() != RunKind3.Text || item == tallest)
            {
                continue;
            }

            Font itemFont = item.Font();
            float itemAscent = FontHeight(itemFont) * itemFont.FontFamily.GetCellAscent(itemFont.Style) / itemFont.FontFamily.GetEmHeight(itemFont.Style);
            item.Bounds.Y += (lastAscent - itemAscent - lastLeading) * heightScale;
        }
    }

    /// <summary>
    /// Measures the total text height by walking runs backwards, adding each line's tallest Text
    /// run when Y drops to the line above. It then moves every Text run down by the unused height,
    /// or by half of it when center is true. Example: box height 100 and total 60 give 40, or 20
    /// when centered.
    /// </summary>
    private void AlignVertically(ArrayList list, bool center)
    {
        float lineMax = float.MinValue;
        float lineY = float.MinValue;
        float total = 0f;

        for (int index = list.Count - 1; index >= 0; index--)
        {
            TextElement run = (TextElement)list[index];
            // An Empty run closes the line that follows it, adding that line's tallest height, or
            // lineHeight when the next run is not Text; an Empty run at the very end adds nothing.
            if (run.Kind() == RunKind3.Empty)
            {
                if (index < list.Count - 1)
                {
                    if (((TextElement)list[index + 1]).Kind() != RunKind3.Text)
                    {
                        total += lineHeight;
                    }
                    else
                    {
                        total += lineMax;
                    }
                }

                lineMax = float.MinValue;
                lineY = float.MinValue;
                continue;
            }

            if (run.Kind() != RunKind3.Text)
            {
                continue;
            }

            if (run.Bounds.Y < lineY)
            {
                total += lineMax;
                lineMax = float.MinValue;
            }

            lineY = run.Bounds.Y;
            if (run.Size.Height > lineMax)
            {
                lineMax = run.Size.Height;
            }
        }

        // Adds the topmost line, which no Empty run or Y change has closed.
        if (lineMax != float.MinValue)
        {
            total += lineMax;
        }

        // With text taller than the box, the offset is negative and the runs move up.
        float offset;
        if (!center)
        {
            offset = bounds.Height - total;
        }
        else
        {
            offset = (bounds.Height - total) / 2f;
        }

        for (int index = list.Count - 1; index >= 0; index--)
        {
            TextElement run = (TextElement)list[index];
            if (run.Kind() == RunKind3.Text)
            {
                run.Bounds.Y += offset;
            }
        }
    }

    /// <summary>
    /// The same rounded-up device font height that Measure uses, read through the captured context
    /// and returned as a float.
    /// </summary>
    private float FontHeight(Font font)
    {
        return (int)Math.Ceiling((double)context.Device().GetFontHeight(font));
    }
}
