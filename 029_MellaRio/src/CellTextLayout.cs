/*
 * Lays out and draws a list of styled text pieces inside a rectangle. It splits them into text,
 * whitespace and line-break pieces, wraps them into rows, aligns the rows, then draws the text
 * pieces under an optional clip. RenderWithWrap drives the whole path and first stores the canvas
 * that Measure and GetFontPixelSize rely on, so no private step may run before it. SplitLabels
 * creates and measures pieces, and LayoutLines gives each piece its Bounds, inserting new pieces
 * when text is cut. AlignHorizontally, AlignVertically and AlignBaselines then shift Text pieces,
 * reading the row structure back from their Y values. The caller's ArrayList is edited in place,
 * so after a render it holds the split pieces rather than the original labels.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds one layout job: bounds, settings, labels, font and scales come from the constructor, while
/// canvas and lineHeight are filled in by each render.
/// </summary>
internal class CellTextLayout
{
    /// <summary>
    /// Set at the start of every render; Measure and GetFontPixelSize read it, so it stays null
    /// until the first render.
    /// </summary>
    private Canvas canvas;
    private RectangleF bounds;
    private StringFormatSettings settings;
    private Font font;
    /// <summary>
    /// Measured reference height times heightScale; used as the row advance whenever a row closes
    /// with no recorded height.
    /// </summary>
    private float lineHeight;
    /// <summary>
    /// Multipliers applied to measured widths and heights; the four-argument constructor sets both
    /// to 1.
    /// </summary>
    private float widthScale;
    private float heightScale;
    /// <summary>
    /// Pieces to draw, each cast to TextPiece; the layout steps insert and remove entries in this
    /// same list.
    /// </summary>
    private ArrayList labels;

    public CellTextLayout(RectangleF bounds, StringFormatSettings settings, ArrayList labels, Font font) : this(bounds, settings, labels, font, 1f, 1f)
    {
    }

    public CellTextLayout(RectangleF bounds, StringFormatSettings settings, ArrayList labels, Font font, float widthScale, float heightScale)
    {
        this.bounds = bounds;
        this.settings = settings;
        this.labels = labels;
        this.font = font;
        this.widthScale = widthScale;
        this.heightScale = heightScale;
    }

    /// <summary>
    /// Draws with clipping enabled; the clip is reset afterwards in either case.
    /// </summary>
    public void Render(Canvas graphics)
    {
        RenderWithWrap(graphics, true);
    }

    public void RenderWithWrap(Canvas graphics, bool wrap)
    {
        canvas = graphics;
        // The reference height comes from measuring the string RecordTableEnumerator.b returns for
        // argument 2, in the base font.
        SizeF size = canvas.MeasureString(RecordTableEnumerator.b("", 2), font);
        lineHeight = size.Height * heightScale;

        // Zero or negative width or height, or a null or empty label list, draws nothing, though
        // canvas and lineHeight have already been updated.
        if (!HasArea())
        {
            return;
        }
        if (labels == null || labels.Count <= 0)
        {
            return;
        }

        // Pieces must be split and measured before layout; AlignBaselines runs last and detects
        // rows from Y values already shifted by the other alignment steps.
        SplitLabels(labels);

        StringAlignment horizontal = settings.HorizontalAlignment;
        StringAlignment vertical = settings.VerticalAlignment;

        LayoutLines(labels);
        // Near leaves rows at the left; Center shifts by half the free width and Far by all of it.
        if (horizontal != StringAlignment.Near)
        {
            AlignHorizontally(labels, horizontal == StringAlignment.Center);
        }
        // The flag is true for Center, so Far is the only case that pushes the block to the
        // bottom.
        if (vertical != StringAlignment.Near)
        {
            AlignVertically(labels, vertical != StringAlignment.Far);
        }
        AlignBaselines(labels);

        // The clip keeps the size of bounds but starts 4 units to its left.
        RectangleF clip = new RectangleF(bounds.X - 4f, bounds.Y, bounds.Width, bounds.Height);
        if (wrap)
        {
            canvas.SetClip(clip);
        }

        // Only Text pieces are drawn; whitespace and line breaks exist only to steer layout and
        // alignment.
        foreach (TextPiece label in labels)
        {
            if (label.Mode != LabelMode.Text)
            {
                continue;
            }
            Font labelFont = label.GetFont();
            int pixelSize = GetFontPixelSize(labelFont);
            // Font metrics are in design units; multiplying by the pixel size and dividing by the
            // em height gives pixels. For example, size 20, ascent 1800 and em height 2000 give
            // 18.
            float ascent = pixelSize * labelFont.FontFamily.GetCellAscent(labelFont.Style) / labelFont.FontFamily.GetEmHeight(labelFont.Style);
            float descent = pixelSize * labelFont.FontFamily.GetCellDescent(labelFont.Style) / labelFont.FontFamily.GetEmHeight(labelFont.Style);
            float lineSpacing = pixelSize * labelFont.FontFamily.GetLineSpacing(labelFont.Style) / labelFont.FontFamily.GetEmHeight(labelFont.Style);
            // X is shifted by the font's leading, line spacing minus ascent and descent; for
            // example, 23 - 18 - 4 moves the piece 1 unit left.
            label.Bounds.X -= lineSpacing - ascent - descent;
            // A GenericTypographic format draws without the extra padding the default format adds.
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            canvas.DrawString(label.GetText(), label.GetFont(), new SolidBrush(label.GetColor()), label.Bounds.Location, format);
        }

        canvas.ResetClip();
    }

    private bool HasArea()
    {
        if (bounds.Width <= 0f || bounds.Height <= 0f)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs three passes: split on line breaks, split on separators, then set MeasuredSize on every
    /// piece. Each split pass inserts the new pieces ahead of the original, which then sits at
    /// index and is removed. The index-- makes the loop resume at the next unprocessed entry.
    /// </summary>
    private void SplitLabels(ArrayList list)
    {
        // Both this pattern and the separator pattern below are built from the string
        // RecordTableEnumerator.b returns for argument 1, the same string the measuring pass
        // compares against.
        Regex lineBreak = new Regex(RecordTableEnumerator.b("", 1));
        for (int index = 0; index < list.Count; index++)
        {
            TextPiece label = (TextPiece)list[index];
            string[] parts = lineBreak.Split(label.GetText());
            // A text with no match yields a single part and is left untouched.
            if (parts.Length <= 1)
            {
                continue;
            }
            for (int part = 0; part < parts.Length; part++)
            {
                // Empty parts add no Text piece but still get the LineBreak after them, so
                // adjacent matches give consecutive breaks: parts "a", "", "b" become a, break,
                // break, b.
                if (parts[part] != "")
                {
                    list.Insert(index, new TextPiece(parts[part], label.GetFont(), label.GetColor(), LabelMode.Text));
                    index++;
                }
                if (part != parts.Length - 1)
                {
                    // LineBreak pieces carry empty text and keep the source label's font and
                    // colour for measuring.
                    list.Insert(index, new TextPiece("", label.GetFont(), label.GetColor(), LabelMode.LineBreak));
                    index++;
                }
            }
            list.RemoveAt(index);
            index--;
        }

        Regex separator = new Regex(RecordTableEnumerator.b("", 1));
        for (int index = 0; index < list.Count; index++)
        {
            TextPiece label = (TextPiece)list[index];
            MatchCollection matches = separator.Matches(label.GetText());
            if (matches.Count <= 0)
            {
                continue;
            }
            int start = 0;
            for (int m = 0; m < matches.Count; m++)
            {
                // Text before a match becomes its own Text piece; a match at the very start adds
                // nothing before it.
                if (matches[m].Index > start)
                {
                    string before = label.GetText().Substring(start, matches[m].Index - start);
                    list.Insert(index, new TextPiece(before, label.GetFont(), label.GetColor(), LabelMode.Text));
                    index++;
                }
                TextPiece match = new TextPiece(matches[m].Value, label.GetFont(), label.GetColor(), LabelMode.Whitespace);
                // A matched run containing the separator string is split into one-character
                // Whitespace pieces, so each is measured on its own below; other runs stay whole.
                if (!match.GetText().Contains(RecordTableEnumerator.b("", 1)))
                {
                    list.Insert(index, match);
                    index++;
                }
                else
                {
                    for (int c = 0; c < match.GetText().Length; c++)
                    {
                        list.Insert(index, new TextPiece(Convert.ToString(match.GetText()[c]), label.GetFont(), label.GetColor(), LabelMode.Whitespace));
                        index++;
                    }
                }
                start = matches[m].Index + matches[m].Value.Length;
                // After the last match, any remaining characters become a trailing Text piece; if
                // the match ends the text, nothing is added.
                if (m == matches.Count - 1 && !(start > label.GetText().Length - 1))
                {
                    string rest = label.GetText().Substring(start, label.GetText().Length - start);
                    list.Insert(index, new TextPiece(rest, label.GetFont(), label.GetColor(), LabelMode.Text));
                    index++;
                }
            }
            list.RemoveAt(index);
            index--;
        }

        for (int index = 0; index < list.Count; index++)
        {
            TextPiece label = (TextPiece)list[index];
            // Line breaks and Whitespace other than the separator string take the height of the
            // separator string measured in their font. Width is that string's width for a break,
            // or the piece's own text width for whitespace, both scaled.
            if (label.Mode == LabelMode.LineBreak || (label.Mode == LabelMode.Whitespace && label.GetText() != RecordTableEnumerator.b("", 1)))
            {
                SizeF spaceSize = Measure(RecordTableEnumerator.b("", 1), label.GetFont());
                spaceSize.Width *= widthScale;
                spaceSize.Height *= heightScale;
                if (label.Mode == LabelMode.Whitespace && label.GetText() != RecordTableEnumerator.b("", 1))
                {
                    SizeF textSize = Measure(label.GetText(), label.GetFont());
                    spaceSize.Width = textSize.Width * widthScale;
                }
                label.MeasuredSize = spaceSize;
            }
            else if (label.Mode == LabelMode.Whitespace && label.GetText() == RecordTableEnumerator.b("", 1))
            {
                // A piece equal to the separator string is sized as a tab stop. The text of
                // earlier pieces, back to the previous such piece or line break, is measured and
                // scaled, and the gap to the next multiple of 96 becomes the width. Preceding 130
                // gives 96 - 34 = 62; preceding 96 gives a full 96, never 0.
                string preceding = "";
                for (int k = index - 1; k >= 0; k--)
                {
                    TextPiece previous = (TextPiece)list[k];
                    if (previous.GetText() == RecordTableEnumerator.b("", 1) || previous.Mode == LabelMode.LineBreak)
                    {
                        break;
                    }
                    // Earlier texts are appended as the scan moves backward, so nearer pieces come
                    // first in the measured string.
                    preceding += previous.GetText();
                }
                SizeF tabSize = Measure(preceding, label.GetFont());
                tabSize.Width *= widthScale;
                tabSize.Width = 96f - tabSize.Width % 96f;
                tabSize.Height *= heightScale;
                label.MeasuredSize = tabSize;
            }
            else
            {
                // Plain text has both width and height scaled.
                SizeF textSize = Measure(label.GetText(), label.GetFont());
                textSize.Width *= widthScale;
                textSize.Height *= heightScale;
                label.MeasuredSize = textSize;
            }
        }
    }

    /// <summary>
    /// Returns two entries: the longest prefix whose measured width stays within width, and the
    /// rest. Prefixes grow one character at a time, so the number of measurements grows with text
    /// length. At width 25 and 10 units per character, "abcd" gives "ab" and "cd". A first
    /// character already too wide gives an empty head. Null or empty text gives two empty strings,
    /// and a single character is returned whole. When the full text fits, both entries stay null.
    /// </summary>
    private string[] SplitToFit(string text, float width, Font textFont)
    {
        if (text == null || text.Length < 1)
        {
            return new string[] { "", "" };
        }
        string[] result = new string[2];
        if (text.Length == 1)
        {
            return new string[] { text, "" };
        }
        for (int length = 1; length <= text.Length; length++)
        {
            SizeF size = Measure(text.Substring(0, length), textFont);
            if (size.Width > width)
            {
                result[0] = text.Substring(0, length - 1);
                result[1] = text.Substring(length - 1, text.Length - result[0].Length);
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// Measures with an effectively unbounded layout size so no wrapping limits the result; needs
    /// canvas set by RenderWithWrap.
    /// </summary>
    private SizeF Measure(string text, Font textFont)
    {
        return CapRenderer.MeasureText(canvas, text, textFont, new SizeF(2.1474836E+09f, 2.1474836E+09f));
    }

    /// <summary>
    /// Walks the pieces once with a pen starting at the top-left of bounds and writes each piece's
    /// Bounds. rowHeight is the tallest piece on the current row, and float.MinValue means none
    /// yet. When a row closes, the pen moves down by rowHeight, or by lineHeight if it is unset.
    /// Pieces can be inserted during the walk, so several branches adjust the loop index by hand.
    /// </summary>
    private void LayoutLines(ArrayList list)
    {
        PointF position = bounds.Location;
        float rowHeight = float.MinValue;
        for (int index = 0; index < list.Count; index++)
        {
            TextPiece label = (TextPiece)list[index];
            // Space left on the current row, recomputed for every piece from the pen position.
            float available = bounds.Right - position.X;

            if (label.Mode == LabelMode.LineBreak)
            {
                // A line break spans the full width; an empty row advances by the break's own
                // measured height instead of lineHeight.
                label.Bounds = new RectangleF(bounds.X, position.Y, bounds.Width, label.MeasuredSize.Height);
                position.X = bounds.Location.X;
                position.Y = position.Y + (rowHeight == float.MinValue ? label.MeasuredSize.Height : rowHeight);
                rowHeight = float.MinValue;
            }
            else if (label.Mode == LabelMode.Whitespace)
            {
                // Whitespace that fits stays on the row; one that reaches or passes the right edge
                // is narrowed to the space left and closes the row.
                if (label.MeasuredSize.Width < available)
                {
                    label.Bounds.Location = position;
                    label.Bounds.Size = label.MeasuredSize;
                    position.X += label.MeasuredSize.Width;
                    if (rowHeight < label.MeasuredSize.Height)
                    {
                        rowHeight = label.MeasuredSize.Height;
                    }
                }
                else
                {
                    label.MeasuredSize.Width = available;
                    label.Bounds.Location = position;
                    label.Bounds.Size = label.MeasuredSize;
                    position.X = bounds.X;
                    position.Y = position.Y + (rowHeight == float.MinValue ? lineHeight : rowHeight);
                    rowHeight = float.MinValue;
                }
            }
            else if (label.Mode == LabelMode.Text)
            {
                TextPiece previous = null;
                TextPiece next = null;
                if (index > 0)
                {
                    previous = (TextPiece)list[index - 1];
                }
                if (index + 1 < list.Count)
                {
                    next = (TextPiece)list[index + 1];
                }

                // A Text piece at the start of the list, or after a Text piece or line break, is
                // placed alone; after whitespace it is handled as part of a run further down.
                if (previous == null || previous.Mode != LabelMode.Whitespace)
                {
                    if (label.MeasuredSize.Width < available)
                    {
                        label.Bounds.Location = position;
                        label.Bounds.Size = label.MeasuredSize;
                        if (rowHeight < label.MeasuredSize.Height)
                        {
                            rowHeight = label.MeasuredSize.Height;
                        }
                        // With a next piece, the first character of its text is measured in this
                        // piece's font; if that would not fit after this piece, the pen moves down
                        // by this piece's height.
                        if (next == null)
                        {
                            position.X += label.MeasuredSize.Width;
                        }
                        else if (next.GetText().Length > 0)
                        {
                            SizeF firstChar = Measure(next.GetText().Substring(0, 1), label.GetFont());
                            if (position.X + firstChar.Width + label.MeasuredSize.Width < bounds.Right)
                            {
                                position.X += label.MeasuredSize.Width;
                            }
                            else
                            {
                                position.X = bounds.Location.X;
                                position.Y += label.MeasuredSize.Height;
                            }
                        }
                    }
                    else if (label.MeasuredSize.Width == available)
                    {
                        // An exact fit fills the row, so the piece is placed and the row is
                        // closed.
                        label.Bounds.Location = position;
                        label.Bounds.Size = label.MeasuredSize;
                        if (rowHeight < label.MeasuredSize.Height)
                        {
                            rowHeight = label.MeasuredSize.Height;
                        }
                        position.X += label.MeasuredSize.Width;
                        position.Y = position.Y + (rowHeight == float.MinValue ? lineHeight : rowHeight);
                        rowHeight = float.MinValue;
                    }
                    else
                    {
                        // Too wide: the fitting head is inserted before this piece, which keeps
                        // the rest. The head takes index, so the loop's next step lands on the
                        // shortened piece on a new row. It comes back into this branch until the
                        // remainder fits, so a piece three rows wide is cut twice.
                        string[] parts = SplitToFit(label.GetText(), available, label.GetFont());
                        TextPiece head = new TextPiece(parts[0], label.GetFont(), label.GetColor(), LabelMode.Text);
                        head.Bounds = new RectangleF(position, new SizeF(available, label.MeasuredSize.Height));
                        head.MeasuredSize = head.Bounds.Size;
                        list.Insert(index, head);
                        label.SetText(parts[1]);
                        label.MeasuredSize = Measure(label.GetText(), label.GetFont());
                        if (rowHeight < label.MeasuredSize.Height)
                        {
                            rowHeight = label.MeasuredSize.Height;
                        }
                        position.X = bounds.X;
                        position.Y = position.Y + (rowHeight == float.MinValue ? lineHeight : rowHeight);
                        rowHeight = float.MinValue;
                    }
                }
                else if (label.MeasuredSize.Width <= available)
                {
                    // After whitespace, this piece and the Text pieces directly following it, with
                    // no whitespace between them, form one run. A word built from several styled
                    // labels is thus not broken between them. The run stops at a non-Text piece,
                    // at a piece IsChineseCharacter accepts, or once the summed width passes
                    // available; runEnd is exclusive.
                    float runWidth = label.MeasuredSize.Width;
                    int runEnd = index + 1;
                    while (runEnd < list.Count)
                    {
                        TextPiece following = (TextPiece)list[runEnd];
                        if (following.Mode != LabelMode.Text || IsChineseCharacter(following.GetText()))
                        {
                            break;
                        }
                        runWidth += following.MeasuredSize.Width;
                        if (runWidth > available)
                        {
                            break;
                        }
                        runEnd++;
                    }

                    // The run fits, so each piece is placed in turn; index-- undoes the for loop's
                    // last step so the outer loop continues at runEnd.
                    if (runWidth < available)
                    {
                        for (; index < runEnd; index++)
                        {
                            TextPiece word = (TextPiece)list[index];
                            word.Bounds.Location = position;
                            word.Bounds.Size = word.MeasuredSize;
                            if (rowHeight < word.MeasuredSize.Height)
                            {
                                rowHeight = word.MeasuredSize.Height;
                            }
                            position.X += word.MeasuredSize.Width;
                        }
                        index--;
                    }
                    else if (runWidth == available)
                    {
                        // An exact fit places the run, then closes the row using the last piece's
                        // height.
                        TextPiece lastWord = null;
                        for (; index < runEnd; index++)
                        {
                            lastWord = (TextPiece)list[index];
                            lastWord.Bounds.Location = position;
                            lastWord.Bounds.Size = lastWord.MeasuredSize;
                            if (rowHeight < lastWord.MeasuredSize.Height)
                            {
                                rowHeight = lastWord.MeasuredSize.Height;
                            }
                            position.X += lastWord.MeasuredSize.Width;
                        }
                        index--;
                        position.Y += lastWord.MeasuredSize.Height;
                        rowHeight = float.MinValue;
                    }
                    else if (position.X != bounds.X)
                    {
                        // The run is too wide but the row already has content, so a new row starts
                        // and index-- retries the same piece there.
                        position.X = bounds.X;
                        position.Y = position.Y + (rowHeight == float.MinValue ? lineHeight : rowHeight);
                        rowHeight = float.MinValue;
                        index--;
                    }
                    else
                    {
                        // The run is wider than a whole empty row. Pieces are placed left to right
                        // while their widths are subtracted from available. The first one to
                        // overflow at the row start is cut with SplitToFit against the full bounds
                        // width, its head is inserted before it, and the row is closed.
                        while (index < runEnd)
                        {
                            TextPiece part = (TextPiece)list[index];
                            available -= part.MeasuredSize.Width;
                            if (available < 0f)
                            {
                                if (position.X != bounds.X)
                                {
                                    position.X = bounds.X;
                                    position.Y = position.Y + (rowHeight == float.MinValue ? lineHeight : rowHeight);
                                    rowHeight = float.MinValue;
                                    break;
                                }
                                string[] pieces = SplitToFit(part.GetText(), bounds.Width, part.GetFont());
                                TextPiece piece = new TextPiece(pieces[0], part.GetFont(), part.GetColor(), LabelMode.Text);
                                piece.Bounds = new RectangleF(position, new SizeF(available, part.MeasuredSize.Height));
                                piece.MeasuredSize = piece.Bounds.Size;
                                list.Insert(index, piece);
                                part.SetText(pieces[1]);
                                part.MeasuredSize = Measure(part.GetText(), part.GetFont());
                                if (rowHeight < part.MeasuredSize.Height)
                                {
                                    rowHeight = part.MeasuredSize.Height;
                                }
                                position.X = bounds.X;
                                position.Y = position.Y + (rowHeight == float.MinValue ? lineHeight : rowHeight);
                                rowHeight = float.MinValue;
                            }
                            part.Bounds.Location = position;
                            part.Bounds.Size = part.MeasuredSize;
                            if (rowHeight < part.MeasuredSize.Height)
                            {
                                rowHeight = part.MeasuredSize.Height;
                            }
                            position.X += part.MeasuredSize.Width;
                            index++;
                        }
                    }
                }
                else
                {
                    // A lone piece after whitespace that does not fit moves to a new row, and
                    // rowHeight starts at its height. If it is still too wide there, it is placed
                    // anyway and the row is closed.
                    position.X = bounds.X;
                    position.Y = position.Y + (rowHeight == float.MinValue ? lineHeight : rowHeight);
                    rowHeight = label.MeasuredSize.Height;
                    available = bounds.Right - position.X;
                    if (label.MeasuredSize.Width < available)
                    {
                        label.Bounds.Location = position;
                        label.Bounds.Size = label.MeasuredSize;
                        position.X += label.MeasuredSize.Width;
                    }
                    else
                    {
                        label.Bounds.Location = position;
                        label.Bounds.Size = label.MeasuredSize;
                        position.X = bounds.X;
                        position.Y = position.Y + (rowHeight == float.MinValue ? lineHeight : rowHeight);
                        rowHeight = float.MinValue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A piece whose Y is greater than the previous piece's Y starts a new row. A row's used width
    /// is its summed widths minus trailing whitespace after the last Text piece. Text pieces shift
    /// right by the free width, or half of it when centring. With width 100 and used 60, Far shifts
    /// by 40 and Center by 20. Line-break widths are never counted.
    /// </summary>
    private void AlignHorizontally(ArrayList list, bool center)
    {
        int lineStart = 0;
        float lineY = float.MaxValue;
        float lineWidth = 0f;
        for (int index = 0; index < list.Count; index++)
        {
            TextPiece label = (TextPiece)list[index];
            if (label.Mode == LabelMode.LineBreak)
            {
                continue;
            }
            if (label.Bounds.Y > lineY)
            {
                // Trailing whitespace is removed from the width; the scan stops before the row's
                // first piece, so that piece's width always counts.
                for (int k = index - 1; k > lineStart; k--)
                {
                    TextPiece trailing = (TextPiece)list[k];
                    if (trailing.Mode == LabelMode.Text)
                    {
                        break;
                    }
                    if (trailing.Mode == LabelMode.Whitespace)
                    {
                        lineWidth -= trailing.MeasuredSize.Width;
                    }
                }
                float offset = center ? (bounds.Width - lineWidth) / 2f : bounds.Width - lineWidth;
                for (int k = lineStart; k < index; k++)
                {
                    TextPiece item = (TextPiece)list[k];
                    if (item.Mode == LabelMode.Text)
                    {
                        item.Bounds.X += offset;
                    }
                }
                lineWidth = 0f;
                lineStart = index;
            }
            lineWidth += label.MeasuredSize.Width;
            lineY = label.Bounds.Y;
        }

        // The last row has no following piece to close it, so it is aligned here in the same way.
        for (int k = list.Count - 1; k > lineStart; k--)
        {
            TextPiece trailing = (TextPiece)list[k];
            if (trailing.Mode == LabelMode.Text)
            {
                break;
            }
            if (trailing.Mode == LabelMode.Whitespace)
            {
                lineWidth -= trailing.MeasuredSize.Width;
            }
        }
        float lastOffset = center ? (bounds.Width - lineWidth) / 2f : bounds.Width - lineWidth;
        for (int k = lineStart; k < list.Count; k++)
        {
            TextPiece item = (TextPiece)list[k];
            if (item.Mode == LabelMode.Text)
            {
                item.Bounds.X += lastOffset;
            }
        }
    }

    /// <summary>
    /// In each row with mixed heights, every Text piece except the tallest moves down by the
    /// tallest font's ascent minus its own ascent, less the tallest font's leading, times
    /// heightScale. For example, tallest ascent 18, gap 1 and item ascent 12 give a shift of 5
    /// times heightScale. Rows whose pieces share one height are left alone.
    /// </summary>
    private void AlignBaselines(ArrayList list)
    {
        int lineStart = 0;
        float minHeight = float.MaxValue;
        float maxHeight = float.MinValue;
        float lineY = float.MaxValue;
        TextPiece tallest = null;
        for (int index = 0; index < list.Count; index++)
        {
            TextPiece label = (TextPiece)list[index];
            if (label.Mode != LabelMode.Text)
            {
                continue;
            }
            if (label.Bounds.Y > lineY)
            {
                // Rows are detected by comparing each Text piece's Y with the previous Text
                // piece's Y.
                if (minHeight != maxHeight)
                {
                    Font tallestFont = tallest.GetFont();
                    float pixelSize = GetFontPixelSize(tallestFont);
                    float ascent = pixelSize * tallestFont.FontFamily.GetCellAscent(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
                    float descent = pixelSize * tallestFont.FontFamily.GetCellDescent(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
                    float lineSpacing = pixelSize * tallestFont.FontFamily.GetLineSpacing(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
                    float gap = lineSpacing - ascent - descent;
                    for (int k = lineStart; k < index; k++)
                    {
                        TextPiece item = (TextPiece)list[k];
                        if (item.Mode != LabelMode.Text || (object)item == (object)tallest)
                        {
                            continue;
                        }
                        Font itemFont = item.GetFont();
                        float itemSize = GetFontPixelSize(itemFont);
                        float itemAscent = itemSize * itemFont.FontFamily.GetCellAscent(itemFont.Style) / itemFont.FontFamily.GetEmHeight(itemFont.Style);
                        item.Bounds.Y += (ascent - itemAscent - gap) * heightScale;
                    }
                }
                lineStart = index;
                minHeight = float.MaxValue;
                maxHeight = float.MinValue;
            }
            lineY = label.Bounds.Y;
            if (label.MeasuredSize.Height < minHeight)
            {
                minHeight = label.MeasuredSize.Height;
            }
            if (label.MeasuredSize.Height > maxHeight)
            {
                maxHeight = label.MeasuredSize.Height;
                // Ties keep the first tallest piece. After a row reset, maxHeight is
                // float.MinValue, so the new row's first piece replaces the previous row's
                // tallest.
                tallest = label;
            }
        }

        // The last row is handled after the loop; a list with no Text pieces, or a uniform last
        // row, stops here.
        if (minHeight == maxHeight || minHeight == float.MaxValue || maxHeight == float.MinValue || tallest == null)
        {
            return;
        }

        Font lastFont = tallest.GetFont();
        float lastSize = GetFontPixelSize(lastFont);
        float lastAscent = lastSize * lastFont.FontFamily.GetCellAscent(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
        float lastDescent = lastSize * lastFont.FontFamily.GetCellDescent(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
        float lastLineSpacing = lastSize * lastFont.FontFamily.GetLineSpacing(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
        float lastGap = lastLineSpacing - lastAscent - lastDescent;
        for (int k = lineStart; k < list.Count; k++)
        {
            TextPiece item = (TextPiece)list[k];
            if (item.Mode != LabelMode.Text || (object)item == (object)tallest)
            {
                continue;
            }
            Font itemFont = item.GetFont();
            float itemSize = GetFontPixelSize(itemFont);
            float itemAscent = itemSize * itemFont.FontFamily.GetCellAscent(itemFont.Style) / itemFont.FontFamily.GetEmHeight(itemFont.Style);
            item.Bounds.Y += (lastAscent - itemAscent - lastGap) * heightScale;
        }
    }

    /// <summary>
    /// Sums the heights of all rows, walking from the last piece back, then moves every Text piece
    /// down by the free height, or half of it when centring. Bounds height 50 and total 30 give 20
    /// for Far and 10 for Center. A total taller than the bounds gives a negative shift.
    /// </summary>
    private void AlignVertically(ArrayList list, bool center)
    {
        float rowHeight = float.MinValue;
        float rowY = float.MinValue;
        float total = 0f;
        for (int index = list.Count - 1; index >= 0; index--)
        {
            TextPiece label = (TextPiece)list[index];
            if (label.Mode == LabelMode.LineBreak)
            {
                // A break that is not last adds the height of the row after it, or lineHeight when
                // the next piece is not Text, which counts an empty row; a break at the very end
                // adds nothing.
                if (index < list.Count - 1)
                {
                    if (((TextPiece)list[index + 1]).Mode != LabelMode.Text)
                    {
                        total += lineHeight;
                    }
                    else
                    {
                        total += rowHeight;
                    }
                }
                rowHeight = float.MinValue;
                rowY = float.MinValue;
            }
            else if (label.Mode == LabelMode.Text)
            {
                // Walking backward, a smaller Y means an earlier row has begun, so the tallest
                // height of the row just finished is added.
                if (label.Bounds.Y < rowY)
                {
                    total += rowHeight;
                    rowHeight = float.MinValue;
                }
                rowY = label.Bounds.Y;
                if (label.MeasuredSize.Height > rowHeight)
                {
                    rowHeight = label.MeasuredSize.Height;
                }
            }
        }
        // The first row is added here if any Text piece set a height after the last reset.
        if (rowHeight != float.MinValue)
        {
            total += rowHeight;
        }

        float offset = center ? (bounds.Height - total) / 2f : bounds.Height - total;
        for (int index = list.Count - 1; index >= 0; index--)
        {
            TextPiece label = (TextPiece)list[index];
            if (label.Mode == LabelMode.Text)
            {
                label.Bounds.Y += offset;
            }
        }
    }

    /// <summary>
    /// Converts the font height reported by the canvas context with CapRenderer.CeilingToInt; the
    /// metric conversions use this as the pixel size.
    /// </summary>
    private int GetFontPixelSize(Font textFont)
    {
        return CapRenderer.CeilingToInt((double)canvas.Context().GetFontHeight(textFont));
    }

    /// <summary>
    /// True only when the first character's code lies strictly between 19968 and 40869; the text
    /// must not be empty, since text[0] is read without a check.
    /// </summary>
    private bool IsChineseCharacter(string text)
    {
        if (text[0] <= 19968)
        {
            return false;
        }
        if (text[0] >= 40869)
        {
            return false;
        }
        return true;
    }
}
