/*
 * Lays out and draws a list of styled TextLabel2 runs inside a rectangle, with line wrapping,
 * horizontal and vertical alignment and baseline matching. Draw stores the canvas, then
 * SolveParagraph splits the runs at newlines and spaces into text, separator and line-break runs
 * and measures each one. ProcessText gives every run a position and wraps or splits runs that pass
 * the right edge. IntegralLineHorizontal, IntegralLineVertical and FontStringFormat then shift the
 * placed text runs, and only Text runs are finally drawn inside a clip. Every pass reads and
 * rewrites the same lineText list in place, and every measuring helper needs the canvas that Draw
 * sets first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial class TextBlockLayout
{
    //Fields
    private Canvas m_graphics;
    /// <summary>
    /// Layout rectangle; its Location is the starting pen position and its Right edge is the wrap
    /// limit.
    /// </summary>
    private RectangleF m_bounds;
    private TextFormat m_textFormat;
    /// <summary>
    /// Font used only to measure the default line height in Draw.
    /// </summary>
    private Font m_of;
    /// <summary>
    /// Default line height, set in Draw; used to advance Y when a line has no measured run yet.
    /// </summary>
    private float lineheight = 0;
    /// <summary>
    /// Scale factors applied to every measured width and height, so a ratio of 2 doubles each run's
    /// size before layout.
    /// </summary>
    private float m_WidthRatio;
    private float m_HeightRatio;
    /// <summary>
    /// The caller's list of TextLabel2 runs; it is kept by reference, so the caller sees the split
    /// and repositioned runs after Draw.
    /// </summary>
    ArrayList lineText;

    //Constructors
    public TextBlockLayout(RectangleF rectangle, TextFormat textFormat, ArrayList linetext, Font of)
        : this(rectangle, textFormat, linetext, of, 1, 1)
    { }
    /// <summary>
    /// Stores the inputs only; no canvas is set here, so no measuring helper may run before Draw.
    /// </summary>
    public TextBlockLayout(RectangleF rectangle, TextFormat textFormat, ArrayList linetext, Font of, float _Width, float _Height)
    {
        m_bounds = rectangle;
        this.m_textFormat = textFormat;
        lineText = linetext;
        m_of = of;
        m_WidthRatio = _Width;
        m_HeightRatio = _Height;

    }

    //Methods
    public void Draw(Canvas context)
    {
        // Must come first, because GetSizeF, GetFontSize and the measurement below all read
        // m_graphics.
        m_graphics = context;
        //default line height
        SizeF fontHeight = m_graphics.MeasureString("中", m_of);
        // Measures a single character in m_of and scales it by the height ratio, giving the
        // fallback height for empty lines and wraps.
        lineheight = fontHeight.Height * m_HeightRatio;

        // A zero or negative width or height draws nothing, and the runs are left unchanged.
        if (!IsTextAreaAvailable())
            return;

        if (lineText == null || lineText.Count <= 0)
            return;

        // Splitting and measuring must happen before any positioning, because ProcessText reads
        // each run's Size.
        SolveParagraph(lineText);
        StringAlignment horizontalAlignment = m_textFormat.GetHorizontalAlignment();
        StringAlignment verticalAlignment = m_textFormat.GetVerticalAlignment();

        //horizontalAlignment Left
        if (horizontalAlignment == StringAlignment.Near)
        {
            // Left alignment needs no horizontal pass, since ProcessText already starts every line
            // at m_bounds.X; top alignment likewise needs no vertical pass.
            switch (verticalAlignment)
            {
                case StringAlignment.Near:
                    ProcessText(lineText);
                    FontStringFormat(lineText);
                    break;
                case StringAlignment.Far:
                    ProcessText(lineText);
                    IntegralLineVertical(lineText, false);
                    FontStringFormat(lineText);
                    break;
                default:
                    ProcessText(lineText);
                    IntegralLineVertical(lineText, true);
                    FontStringFormat(lineText);
                    break;
            }
        }

        //horizontalAlignment Center
        else if (horizontalAlignment == StringAlignment.Center)
        {
            // Each branch follows the same order: place the runs, shift them horizontally, shift
            // them vertically, then align baselines. FontStringFormat groups runs by Y, and the
            // vertical shift moves all Text runs by the same amount, so that grouping still holds
            // after it.
            switch (verticalAlignment)
            {
                case StringAlignment.Near:
                    ProcessText(lineText);
                    IntegralLineHorizontal(lineText, true);
                    FontStringFormat(lineText);
                    break;
                case StringAlignment.Far:
                    ProcessText(lineText);
                    IntegralLineHorizontal(lineText, true);
                    IntegralLineVertical(lineText, false);
                    FontStringFormat(lineText);
                    break;
                default:
                    ProcessText(lineText);
                    IntegralLineHorizontal(lineText, true);
                    IntegralLineVertical(lineText, true);
                    FontStringFormat(lineText);
                    break;
            }
        }

        //horizontalAlignment Right
        else
        {
            switch (verticalAlignment)
            {
                case StringAlignment.Near:
                    ProcessText(lineText);
                    IntegralLineHorizontal(lineText, false);
                    FontStringFormat(lineText);
                    break;
                case StringAlignment.Far:
                    ProcessText(lineText);
                    IntegralLineHorizontal(lineText, false);
                    IntegralLineVertical(lineText, false);
                    FontStringFormat(lineText);
                    break;
                default:
                    ProcessText(lineText);
                    IntegralLineHorizontal(lineText, false);
                    IntegralLineVertical(lineText, true);
                    FontStringFormat(lineText);
                    break;
            }
        }

        // The clip starts 4 units left of the bounds but keeps their width, so runs pulled
        // slightly left below stay visible.
        RectangleF clip = new RectangleF(m_bounds.X - 4f, m_bounds.Y, m_bounds.Width, m_bounds.Height);
        m_graphics.SetClip(clip);
        // Each element is cast to TextLabel2, so the list may hold nothing else. Separators and
        // line breaks only take up space and are never drawn.
        foreach (TextLabel2 textLabel in lineText)
        {
            if (textLabel.Kind != RunKind.Text)
                continue;
            Font font = textLabel.GetLabelFont();
            int fontSize = GetFontSize(font);
            // All operands here are ints, so each metric is truncated. For example, size 20, em
            // height 2048, ascent 1854, descent 434 and spacing 2355 give 18, 4 and 22.
            float ascent = fontSize * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            float descent = fontSize * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            float lineSpacing = fontSize * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            // Moves the run left by the font's leading (line spacing minus ascent minus descent),
            // which is 22 − 18 − 4 = 0 in the example above.
            textLabel.Bounds.X -= lineSpacing - ascent - descent;
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            m_graphics.DrawString(textLabel.GetText(), textLabel.GetLabelFont(), new SolidBrush(textLabel.GetLabelColor()), textLabel.Bounds.Location, format);
        }
        m_graphics.ResetClip();
    }

    // Determine TextArea available
    private bool IsTextAreaAvailable()
    {
        // Either dimension at or below zero counts as having no room.
        if (m_bounds.Width <= 0f || m_bounds.Height <= 0f)
            return false;
        return true;
    }

    //split text into runs and measure them
    private void SolveParagraph(ArrayList textLines)
    {
        // First pass: each run containing newlines is replaced by its non-empty pieces as Text
        // runs, with a LineBreak run between consecutive pieces. For example, "ab\ncd" becomes
        // Text "ab", LineBreak, Text "cd", and "ab\n" becomes Text "ab", LineBreak.
        Regex r_nextline = new Regex(@"\n");
        for (int i = 0; i < textLines.Count; i++)
        {
            TextLabel2 text = (TextLabel2)textLines[i];
            string[] strAll = r_nextline.Split(text.GetText());
            if (strAll.Length <= 1)
                continue;
            for (int j = 0; j < strAll.Length; j++)
            {
                // Empty pieces from leading, trailing or doubled newlines produce no Text run, but
                // the line break between them is still inserted.
                if (strAll[j] != "")
                {
                    TextLabel2 newTextBox = new TextLabel2(strAll[j], text.GetLabelFont(), text.GetLabelColor(), RunKind.Text);
                    // Inserting at i pushes the original run forward, and the i++ keeps i pointing
                    // at it.
                    textLines.Insert(i, newTextBox);
                    i++;
                }
                if (j != strAll.Length - 1)
                {
                    TextLabel2 lineBreak = new TextLabel2("", text.GetLabelFont(), text.GetLabelColor(), RunKind.LineBreak);
                    textLines.Insert(i, lineBreak);
                    i++;
                }
            }
            // Removes the original run, now at i. The i-- cancels the loop's increment, so the
            // next unprocessed run is read next.
            textLines.RemoveAt(i);
            i--;
        }

        // Second pass: each run with spaces is split into words (Text) and one Separator per
        // space, for example "hi you" becomes Text "hi", Separator " ", Text "you". Runs of any
        // kind that contain spaces come out as Text and Separator runs.
        Regex r = new Regex(@" ");
        for (int i = 0; i < textLines.Count; i++)
        {
            TextLabel2 text = (TextLabel2)textLines[i];
            MatchCollection matches = r.Matches(text.GetText());
            if (matches.Count <= 0)
                continue;
            int start = 0;
            for (int j = 0; j < matches.Count; j++)
            {
                // A space at the start of the text, or a second space right after another,
                // produces no empty word.
                if (matches[j].Index > start)
                {
                    string word = text.GetText().Substring(start, matches[j].Index - start);
                    textLines.Insert(i, new TextLabel2(word, text.GetLabelFont(), text.GetLabelColor(), RunKind.Text));
                    i++;
                }
                TextLabel2 separator = new TextLabel2(matches[j].Value, text.GetLabelFont(), text.GetLabelColor(), RunKind.Separator);
                if (separator.GetText().Contains(""))
                {
                    for (int k = 0; k < separator.GetText().Length; k++)
                    {
                        textLines.Insert(i, new TextLabel2(Convert.ToString(separator.GetText()[k]), text.GetLabelFont(), text.GetLabelColor(), RunKind.Separator));
                        i++;
                    }
                }
                else
                {
                    textLines.Insert(i, separator);
                    i++;
                }
                // Moves past the matched space. A trailing space leaves start equal to the text
                // length, so no rest run is added.
                start = matches[j].Index + matches[j].Value.Length;
                if (j == matches.Count - 1 && start <= text.GetText().Length - 1)
                {
                    string rest = text.GetText().Substring(start, text.GetText().Length - start);
                    textLines.Insert(i, new TextLabel2(rest, text.GetLabelFont(), text.GetLabelColor(), RunKind.Text));
                    i++;
                }
            }
            // Same removal step as in the first pass, dropping the original run that the
            // insertions pushed to i.
            textLines.RemoveAt(i);
            i--;
        }

        for (int i = 0; i < textLines.Count; i++)
        {
            TextLabel2 textBoxText = (TextLabel2)textLines[i];
            // Third pass: sizes every run. Line breaks and non-empty separators take their height
            // from an empty-string measurement in their own font, and separators take their width
            // from their own text.
            if (textBoxText.Kind == RunKind.LineBreak || (textBoxText.Kind == RunKind.Separator && textBoxText.GetText() != ""))
            {
                SizeF size = GetSizeF("", textBoxText.GetLabelFont());
                size.Width *= m_WidthRatio;
                size.Height *= m_HeightRatio;
                if (textBoxText.Kind == RunKind.Separator && textBoxText.GetText() != "")
                {
                    SizeF textSize = GetSizeF(textBoxText.GetText(), textBoxText.GetLabelFont());
                    size.Width = textSize.Width * m_WidthRatio;
                }
                textBoxText.Size = size;
            }
            else if (textBoxText.Kind == RunKind.Separator && textBoxText.GetText() == "")
            {
                // A separator with empty text acts as a stop. It collects the text of the runs
                // before it, back to the first empty-text run or line break, to find how far the
                // line has got.
                string textBefore = "";
                for (int j = i - 1; j >= 0; j--)
                {
                    TextLabel2 previous = (TextLabel2)textLines[j];
                    if (previous.GetText() == "" || previous.Kind == RunKind.LineBreak)
                        break;
                    textBefore += previous.GetText();
                }
                SizeF stopSize = GetSizeF(textBefore, textBoxText.GetLabelFont());
                stopSize.Width *= m_WidthRatio;
                // Pads up to the next multiple of 96. For example, preceding text 130 wide leaves
                // 130 % 96 = 34, giving a width of 62, while a width of 0 gives a full 96.
                stopSize.Width = 96f - stopSize.Width % 96f;
                stopSize.Height *= m_HeightRatio;
                textBoxText.Size = stopSize;
            }
            else
            {
                // Ordinary text runs are measured as they are and scaled by both ratios.
                SizeF size = GetSizeF(textBoxText.GetText(), textBoxText.GetLabelFont());
                size.Width *= m_WidthRatio;
                size.Height *= m_HeightRatio;
                textBoxText.Size = size;
            }
        }
    }

    //processText
    private void ProcessText(ArrayList textLines)
    {
        // Pen position for the next run. maxHeight holds the tallest run on the current line, with
        // float.MinValue meaning no run yet, in which case a wrap falls back to a run's own height
        // or to lineheight.
        PointF location = m_bounds.Location;
        float maxHeight = float.MinValue;
        for (int c = 0; c < textLines.Count; c++)
        {
            TextLabel2 textBoxText = (TextLabel2)textLines[c];
            // Space left on the current line; recomputed for each run from the current pen X.
            float remaining = m_bounds.Right - location.X;

            // A line break takes a full-width row at the current Y and starts a new line below the
            // tallest run so far, or below its own height on an empty line.
            if (textBoxText.Kind == RunKind.LineBreak)
            {
                textBoxText.Bounds = new RectangleF(m_bounds.X, location.Y, m_bounds.Width, textBoxText.Size.Height);
                location.X = m_bounds.Location.X;
                location.Y += maxHeight == float.MinValue ? textBoxText.Size.Height : maxHeight;
                maxHeight = float.MinValue;
            }
            else if (textBoxText.Kind == RunKind.Separator)
            {
                // A separator is placed only if it is strictly narrower than the space left.
                // Otherwise it is cut down to exactly the space left, placed there, and the line
                // wraps.
                if (textBoxText.Size.Width < remaining)
                {
                    textBoxText.Bounds.Location = location;
                    textBoxText.Bounds.Size = textBoxText.Size;
                    location.X += textBoxText.Size.Width;
                    if (maxHeight < textBoxText.Size.Height)
                        maxHeight = textBoxText.Size.Height;
                }
                else
                {
                    textBoxText.Size.Width = remaining;
                    textBoxText.Bounds.Location = location;
                    textBoxText.Bounds.Size = textBoxText.Size;
                    location.X = m_bounds.X;
                    location.Y += maxHeight == float.MinValue ? lineheight : maxHeight;
                    maxHeight = float.MinValue;
                }
            }
            else if (textBoxText.Kind == RunKind.Text)
            {
                TextLabel2 previous = null;
                TextLabel2 next = null;
                if (c > 0)
                    previous = (TextLabel2)textLines[c - 1];
                // Neighbours are read so a word after a separator can be kept whole, and so a run
                // can look at the first character of the next run.
                if (c + 1 < textLines.Count)
                    next = (TextLabel2)textLines[c + 1];

                // After a separator, a word is moved to the next line as a whole instead of being
                // split, when that is possible.
                if (previous != null && previous.Kind == RunKind.Separator)
                {
                    if (textBoxText.Size.Width <= remaining)
                    {
                        //measure the word that follows the separator
                        float wordWidth = textBoxText.Size.Width;
                        int end = c + 1;
                        // Adds up the following Text runs that join onto this one into one word
                        // width. It stops at a non-Text run, at a run whose first character passes
                        // IsChineseChar, or as soon as the total passes the space left.
                        while (end < textLines.Count && next.Kind == RunKind.Text)
                        {
                            next = (TextLabel2)textLines[end];
                            if (next.Kind != RunKind.Text || IsChineseChar(next.GetText()))
                                break;
                            wordWidth += next.Size.Width;
                            if (wordWidth > remaining)
                                break;
                            end++;
                        }

                        // The whole word fits, so runs c to end−1 are placed side by side.
                        if (wordWidth < remaining)
                        {
                            for (; c < end; c++)
                            {
                                next = (TextLabel2)textLines[c];
                                next.Bounds.Location = location;
                                next.Bounds.Size = next.Size;
                                if (maxHeight < next.Size.Height)
                                    maxHeight = next.Size.Height;
                                location.X += next.Size.Width;
                            }
                            // The loop left c at end, so this step back lets the for-loop's
                            // increment land on end.
                            c--;
                        }
                        else if (wordWidth == remaining)
                        {
                            for (; c < end; c++)
                            {
                                next = (TextLabel2)textLines[c];
                                next.Bounds.Location = location;
                                next.Bounds.Size = next.Size;
                                if (maxHeight < next.Size.Height)
                                    maxHeight = next.Size.Height;
                                location.X += next.Size.Width;
                            }
                            c--;
                            // An exact fit places the word and wraps, advancing Y by the height of
                            // the last run placed rather than by maxHeight.
                            location.Y += next.Size.Height;
                            maxHeight = float.MinValue;
                        }
                        else if (location.X != m_bounds.X)
                        {
                            // The word is too long for what is left but would start mid-line, so
                            // the line wraps and the same run is processed again from the left
                            // edge.
                            location.X = m_bounds.X;
                            location.Y += maxHeight == float.MinValue ? lineheight : maxHeight;
                            maxHeight = float.MinValue;
                            c--;
                        }
                        else
                        {
                            // The word is wider than the line even from the left edge, so its runs
                            // are placed one by one, and the run that overflows is cut with
                            // SplitText at the full bounds width.
                            while (c < end)
                            {
                                next = (TextLabel2)textLines[c];
                                remaining -= next.Size.Width;
                                if (remaining < 0f)
                                {
                                    if (location.X != m_bounds.X)
                                    {
                                        location.X = m_bounds.X;
                                        location.Y += maxHeight == float.MinValue ? lineheight : maxHeight;
                                        maxHeight = float.MinValue;
                                        break;
                                    }
                                    string[] parts = SplitText(next.GetText(), m_bounds.Width, next.GetLabelFont());
                                    TextLabel2 head = new TextLabel2(parts[0], next.GetLabelFont(), next.GetLabelColor(), RunKind.Text);
                                    head.Bounds = new RectangleF(location, new SizeF(remaining, next.Size.Height));
                                    head.Size = head.Bounds.Size;
                                    textLines.Insert(c, head);
                                    next.SetText(parts[1]);
                                    next.Size = GetSizeF(next.GetText(), next.GetLabelFont());
                                    if (maxHeight < next.Size.Height)
                                        maxHeight = next.Size.Height;
                                    location.X = m_bounds.X;
                                    location.Y += maxHeight == float.MinValue ? lineheight : maxHeight;
                                    maxHeight = float.MinValue;
                                }
                                next.Bounds.Location = location;
                                next.Bounds.Size = next.Size;
                                if (maxHeight < next.Size.Height)
                                    maxHeight = next.Size.Height;
                                location.X += next.Size.Width;
                                c++;
                            }
                        }
                    }
                    else
                    {
                        //word does not fit behind the separator, start a new line
                        location.X = m_bounds.X;
                        // The run is wider than the space after the separator, so it starts a new
                        // line and becomes that line's first height. If it still does not fit in
                        // the full width, the line wraps again right after it.
                        location.Y += maxHeight == float.MinValue ? lineheight : maxHeight;
                        maxHeight = textBoxText.Size.Height;
                        remaining = m_bounds.Right - location.X;
                        textBoxText.Bounds.Location = location;
                        textBoxText.Bounds.Size = textBoxText.Size;
                        if (textBoxText.Size.Width < remaining)
                        {
                            location.X += textBoxText.Size.Width;
                        }
                        else
                        {
                            location.X = m_bounds.X;
                            location.Y += maxHeight == float.MinValue ? lineheight : maxHeight;
                            maxHeight = float.MinValue;
                        }
                    }
                }
                else
                {
                    // Case for a run with no separator before it, including the first run. It is
                    // placed if it is strictly narrower than the space left.
                    if (textBoxText.Size.Width < remaining)
                    {
                        textBoxText.Bounds.Location = location;
                        textBoxText.Bounds.Size = textBoxText.Size;
                        if (maxHeight < textBoxText.Size.Height)
                            maxHeight = textBoxText.Size.Height;
                        if (next == null)
                        {
                            location.X += textBoxText.Size.Width;
                        }
                        else if (next.GetText().Length > 0)
                        {
                            // Wraps early, advancing by this run's own height, when this run plus
                            // the first character of the next run (measured in this run's font)
                            // would reach the right edge.
                            SizeF firstChar = GetSizeF(next.GetText().Substring(0, 1), textBoxText.GetLabelFont());
                            if (location.X + firstChar.Width + textBoxText.Size.Width < m_bounds.Right)
                            {
                                location.X += textBoxText.Size.Width;
                            }
                            else
                            {
                                location.X = m_bounds.Location.X;
                                location.Y += textBoxText.Size.Height;
                            }
                        }
                    }
                    else if (textBoxText.Size.Width == remaining)
                    {
                        // A run exactly as wide as the space left fills the line and forces a
                        // wrap.
                        textBoxText.Bounds.Location = location;
                        textBoxText.Bounds.Size = textBoxText.Size;
                        if (maxHeight < textBoxText.Size.Height)
                            maxHeight = textBoxText.Size.Height;
                        location.X += textBoxText.Size.Width;
                        location.Y += maxHeight == float.MinValue ? lineheight : maxHeight;
                        maxHeight = float.MinValue;
                    }
                    else
                    {
                        // Too wide: SplitText finds the longest prefix that fits the space left.
                        // For example, with 50 units left, "abcdefg" might split into "abcde" and
                        // "fg".
                        string[] parts = SplitText(textBoxText.GetText(), remaining, textBoxText.GetLabelFont());
                        TextLabel2 cutText = new TextLabel2(parts[0], textBoxText.GetLabelFont(), textBoxText.GetLabelColor(), RunKind.Text);
                        cutText.Bounds = new RectangleF(location, new SizeF(remaining, textBoxText.Size.Height));
                        cutText.Size = cutText.Bounds.Size;
                        // The prefix is inserted before the current run as a new run already
                        // placed on this line. The for-loop's increment then moves c onto the
                        // shortened original, so its rest is laid out again on the new line.
                        textLines.Insert(c, cutText);
                        // The remainder is measured without the width and height ratios.
                        textBoxText.SetText(parts[1]);
                        textBoxText.Size = GetSizeF(textBoxText.GetText(), textBoxText.GetLabelFont());
                        if (maxHeight < textBoxText.Size.Height)
                            maxHeight = textBoxText.Size.Height;
                        location.X = m_bounds.X;
                        location.Y += maxHeight == float.MinValue ? lineheight : maxHeight;
                        maxHeight = float.MinValue;
                    }
                }
            }
        }
    }

    //IntegralLine horizontal
    private void IntegralLineHorizontal(ArrayList textLines, bool center)
    {
        // Runs belong to the same line while their Bounds.Y does not increase. lineY starts at
        // MaxValue, so the first run never closes a line.
        int lineStart = 0;
        float lineY = float.MaxValue;
        float WidthSum = 0f;
        float hSpace;

        for (int index = 0; index < textLines.Count; index++)
        {
            TextLabel2 txbText = (TextLabel2)textLines[index];
            if (txbText.Kind == RunKind.LineBreak)
                continue;
            if (txbText.Bounds.Y > lineY)
            {
                // Trailing separators at the end of a line are taken out of its width, so spaces
                // at the line end do not affect the centering or right alignment.
                for (int i = index - 1; i > lineStart; i--)
                {
                    TextLabel2 textBoxText = (TextLabel2)textLines[i];
                    if (textBoxText.Kind == RunKind.Text)
                        break;
                    if (textBoxText.Kind == RunKind.Separator)
                        WidthSum -= textBoxText.Size.Width;
                }
                // Center shifts by half the free width and right shifts by all of it. For example,
                // width 200 with a line of 115 gives 42.5 or 85.
                if (center) //Horizontal Center
                    hSpace = (m_bounds.Width - WidthSum) / 2f;
                else
                    hSpace = m_bounds.Width - WidthSum;
                // Only Text runs are moved; separators and line breaks keep the positions from
                // ProcessText, because they are not drawn.
                for (int i = lineStart; i < index; i++)
                {
                    TextLabel2 textBoxText = (TextLabel2)textLines[i];
                    if (textBoxText.Kind == RunKind.Text)
                        textBoxText.Bounds.X += hSpace;
                }
                WidthSum = 0f;
                lineStart = index;
            }
            // Line breaks were skipped above, so they add neither width nor a line boundary.
            WidthSum += txbText.Size.Width;
            lineY = txbText.Bounds.Y;
        }

        // The last line is never closed inside the loop, so it is trimmed and shifted here.
        for (int i = textLines.Count - 1; i > lineStart; i--)
        {
            TextLabel2 textBoxText = (TextLabel2)textLines[i];
            if (textBoxText.Kind == RunKind.Text)
                break;
            if (textBoxText.Kind == RunKind.Separator)
                WidthSum -= textBoxText.Size.Width;
        }
        if (center) //Horizontal Center
            hSpace = (m_bounds.Width - WidthSum) / 2f;
        else
            hSpace = m_bounds.Width - WidthSum;
        for (int i = lineStart; i < textLines.Count; i++)
        {
            TextLabel2 textBoxText = (TextLabel2)textLines[i];
            if (textBoxText.Kind == RunKind.Text)
                textBoxText.Bounds.X += hSpace;
        }
    }

    //IntegralLine vertical
    private void IntegralLineVertical(ArrayList lineText, bool M_Mode)
    {
        // Walks the runs backwards to add up the height of the whole text block, adding each
        // line's tallest run once when the walk moves up to an earlier line.
        float lineMaxHeight = float.MinValue;
        float lineY = float.MinValue;
        float integralLineVertical = 0f;

        for (int d = lineText.Count - 1; d >= 0; d--)
        {
            TextLabel2 texBoxText = (TextLabel2)lineText[d];
            if (texBoxText.Kind == RunKind.LineBreak)
            {
                // A line break at the very end of the list adds nothing to the total.
                if (d >= lineText.Count - 1)
                {
                    lineMaxHeight = float.MinValue;
                    lineY = float.MinValue;
                }
                else if (((TextLabel2)lineText[d + 1]).Kind != RunKind.Text)
                {
                    // A line break followed by another line break or a separator marks a line with
                    // no text, which counts as one default lineheight.
                    integralLineVertical += lineheight;
                    lineY = texBoxText.Bounds.Y;
                    if (texBoxText.Size.Height > lineMaxHeight)
                        lineMaxHeight = texBoxText.Size.Height;
                }
                else
                {
                    // A line break followed by text closes that text's line and adds its tallest
                    // height.
                    integralLineVertical += lineMaxHeight;
                    lineMaxHeight = float.MinValue;
                    lineY = float.MinValue;
                }
            }
            else if (texBoxText.Kind == RunKind.Text)
            {
                // Going backwards, a smaller Y means the walk has reached an earlier line, so the
                // finished line's height is added.
                if (texBoxText.Bounds.Y < lineY)
                {
                    integralLineVertical += lineMaxHeight;
                    lineMaxHeight = float.MinValue;
                }
                lineY = texBoxText.Bounds.Y;
                if (texBoxText.Size.Height > lineMaxHeight)
                    lineMaxHeight = texBoxText.Size.Height;
            }
        }
        // Adds the first line, which no earlier run closes.
        if (lineMaxHeight != float.MinValue)
            integralLineVertical += lineMaxHeight;

        float offset;
        // true gives middle alignment with half the free height. For example, bounds height 100
        // and two lines of 20 give an offset of 30, or 60 for bottom alignment.
        if (M_Mode) //Vertical center
        {
            offset = (m_bounds.Height - integralLineVertical) / 2f;
        }
        else
        {
            offset = m_bounds.Height - integralLineVertical;
        }

        for (int i = lineText.Count - 1; i >= 0; i--)
        {
            TextLabel2 texBoxText = (TextLabel2)lineText[i];
            if (texBoxText.Kind == RunKind.Text)
                texBoxText.Bounds.Y += offset;
        }
    }

    //FontStringFormat
    private void FontStringFormat(ArrayList lines)
    {
        // Groups Text runs into lines by increasing Bounds.Y, tracking each line's smallest and
        // largest height and the run with the largest height.
        int lineStart = 0;
        float minHeight = float.MaxValue;
        float maxHeight = float.MinValue;
        float lineY = float.MaxValue;
        TextLabel2 tallest = null;

        for (int g = 0; g < lines.Count; g++)
        {
            TextLabel2 Text = (TextLabel2)lines[g];
            if (Text.Kind != RunKind.Text)
                continue;
            // A new line begins, so the previous one is baseline-aligned only if its runs differ
            // in height; lines of equal-height runs are left as they are.
            if (Text.Bounds.Y > lineY)
            {
                if (minHeight != maxHeight)
                    AlignBaseline(lines, lineStart, g, tallest);
                lineStart = g;
                minHeight = float.MaxValue;
                maxHeight = float.MinValue;
            }
            lineY = Text.Bounds.Y;
            if (Text.Size.Height < minHeight)
                minHeight = Text.Size.Height;
            if (Text.Size.Height > maxHeight)
            {
                maxHeight = Text.Size.Height;
                tallest = Text;
            }
        }

        // The last line is handled here, and the extra checks skip it when no Text run was seen at
        // all.
        if (minHeight != maxHeight && minHeight != float.MaxValue && maxHeight != float.MinValue && tallest != null)
            AlignBaseline(lines, lineStart, lines.Count, tallest);
    }

    //align the runs of a line to the baseline of its tallest run
    private void AlignBaseline(ArrayList lines, int start, int end, TextLabel2 tallest)
    {
        Font tallestFont = tallest.GetLabelFont();
        float tallestSize = GetFontSize(tallestFont);
        // Unlike Draw, this uses a float size, so these metrics keep their fractions.
        float tallestAscent = tallestSize * tallestFont.FontFamily.GetCellAscent(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
        float tallestDescent = tallestSize * tallestFont.FontFamily.GetCellDescent(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
        float tallestLineSpacing = tallestSize * tallestFont.FontFamily.GetLineSpacing(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
        // The tallest font's leading, taken off each shift so the smaller runs sit on its
        // baseline.
        float textlineheight = tallestLineSpacing - tallestAscent - tallestDescent;

        for (int i = start; i < end; i++)
        {
            TextLabel2 Text = (TextLabel2)lines[i];
            if (Text.Kind != RunKind.Text || ReferenceEquals(Text, tallest))
                continue;
            Font font = Text.GetLabelFont();
            float fontSize = GetFontSize(font);
            float cellAscent = fontSize * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            // Moves a smaller run down by the difference in ascent, minus the leading, scaled by
            // the height ratio. For example, em height 2048 and ascent 1854 at size 30 against
            // size 15 gives 27.16 − 13.58 − 0.98 ≈ 12.60 units.
            Text.Bounds.Y += (tallestAscent - cellAscent - textlineheight) * m_HeightRatio;
        }
    }

    //split text at the last character that fits into the width
    private string[] SplitText(string text, float width, Font font)
    {
        // Null or empty text yields two empty parts, and a single character is returned whole
        // without being measured.
        if (text == null || text.Length < 1)
            return new string[] { "", "" };
        if (text.Length == 1)
            return new string[] { text, "" };

        string[] parts = new string[2];
        // Measures ever longer prefixes and stops at the first one wider than the limit. If every
        // prefix fits, there is no break and both array entries stay null.
        for (int length = 1; length <= text.Length; length++)
        {
            SizeF size = GetSizeF(text.Substring(0, length), font);
            if (size.Width > width)
            {
                parts[0] = text.Substring(0, length - 1);
                // The second part starts at the first character that did not fit. If even the
                // first character is too wide, the first part is empty and the second is the whole
                // text.
                parts[1] = text.Substring(length - 1, text.Length - parts[0].Length);
                break;
            }
        }
        return parts;
    }

    //GetSizeF
    private SizeF GetSizeF(string text, Font font)
    {
        // Passes a very large size as the layout limit, so the measured width is not held to a
        // box.
        SizeF sizeF = GeometryHelper3.MeasureString(m_graphics, text, font, new SizeF(2.1474836E+09f, 2.1474836E+09f));
        return sizeF;

    }

    //font size in device units
    private int GetFontSize(Font font)
    {
        // Rounds the font's pixel size, as reported by the canvas device, to a whole number.
        return GeometryHelper3.Round((double)m_graphics.GetDevice().GetFontPixelSize(font));
    }

    //Judge whether the text starts with a Chinese char
    private bool IsChineseChar(string text)
    {
        // Returns true only when the first character's code is strictly between the two bounds. It
        // needs non-empty text, because text[0] on an empty string throws
        // IndexOutOfRangeException.
        if (text[0] <= 19968)
            return false;
        if (text[0] >= 40869)
            return false;
        return true;
    }

}
