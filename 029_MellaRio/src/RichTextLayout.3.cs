/*
 * Lays out a list of styled text labels inside a rectangle and then draws them. The constructor
 * copies the labels into a private list. ArrangeRuns stores the canvas and measures a reference
 * line height. It then splits labels into text, whitespace and line-break pieces and measures each
 * one, wraps them into rows, and applies horizontal, vertical and baseline alignment chosen from
 * the TextFormat. It returns the union of the text bounds. Draw arranges on first use and paints
 * each text label at its computed position. All measuring goes through the canvas stored by
 * ArrangeRuns, so ArrangeRuns must run before any measuring helper.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial class RichTextLayout
{
    /// <summary>
    /// Canvas stored by ArrangeRuns. MeasureText, GetFontHeight and Draw all read it, so they
    /// depend on ArrangeRuns having set it first.
    /// </summary>
    private Canvas context;
    private RectangleF area;
    private TextFormat textFormat;
    private Font baseFont;
    /// <summary>
    /// Height of the reference string in baseFont, scaled by heightRatio. Rows with no text height
    /// yet advance by it, and AlignVertically counts it for rows that hold no text.
    /// </summary>
    private float lineHeight;
    /// <summary>
    /// Scale factors applied to every measured label size in SplitLabels; heightRatio also scales
    /// baseline shifts. Both are 1 when either shorter constructor is used.
    /// </summary>
    private float widthRatio;
    private float heightRatio;
    /// <summary>
    /// Working list of TextLabel2 objects. SplitLabels and InsertHead insert into and remove from
    /// it, so after arranging it no longer lines up one to one with the EffectList it came from.
    /// </summary>
    private ArrayList labels;
    /// <summary>
    /// Set only when ArrangeRuns reaches its end; every early return leaves it false, so Draw will
    /// try to arrange again.
    /// </summary>
    private bool arranged;

    /// <summary>
    /// Converts the integer rectangle to float and forwards it, with both scale ratios defaulting
    /// through the next constructor.
    /// </summary>
    public RichTextLayout(Rectangle rect, TextFormat layoutInfo, EffectList sideStyleCollection, Font font):this(new RectangleF(rect.X,rect.Y,rect.Width,rect.Height),layoutInfo,sideStyleCollection,font)
    {
    }

    /// <summary>
    /// Forwards with width and height ratios of 1, so measured sizes are used unscaled.
    /// </summary>
    public RichTextLayout(RectangleF rect, TextFormat layoutInfo, EffectList sideStyleCollection, Font font):this(rect,layoutInfo,sideStyleCollection,font,1,1)
    {
    }
    /// <summary>
    /// Copies each item of the collection by index into a new ArrayList. Later inserts and removals
    /// change only this list, while the label objects themselves get their bounds and text
    /// rewritten during layout.
    /// </summary>
    public RichTextLayout(RectangleF rect, TextFormat layoutInfo, EffectList sideStyleCollection, Font font, float wRatio, float hRatio)
    {
        area = rect;
        textFormat = layoutInfo;
        labels = new ArrayList();

        for (int index = 0; index < sideStyleCollection.Count; ++index)
        {
            labels.Add(sideStyleCollection.GetItem(index));
        }

        baseFont = font;
        widthRatio = wRatio;
        heightRatio = hRatio;
    }

    /// <summary>
    /// Returns RectangleF.Empty without storing the canvas when the area has no positive size, and
    /// after storing it when there are no labels. Otherwise it splits and measures the labels,
    /// flows them into rows, and then applies alignment. Flowing always comes first and
    /// AlignBaselines always comes last, because AlignHorizontally finds row breaks by a rise in
    /// Bounds.Y. Baseline shifts applied earlier would move smaller fonts down within a row and
    /// split it.
    /// </summary>
    public RectangleF ArrangeRuns(Canvas R)
    {
        if (!HasArea())
        {
            return RectangleF.Empty;
        }

        context = R;
        // The canvas must be stored before this measurement, because MeasureText and GetFontHeight
        // in later steps read the field rather than a parameter.
        lineHeight = context.MeasureString(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13), baseFont).Height * heightRatio;

        if (labels == null)
        {
            return RectangleF.Empty;
        }

        if (labels.Count > 0)
        {
            // Must run before FlowLabels, which relies on the Mode of each label and on the
            // MeasuredSize that this step sets.
            SplitLabels(labels);

            // LineAlignment Near keeps rows at the top, Far pushes them to the bottom (center
            // false), and any other value centers them vertically. Alignment Center centers each
            // row, any non-Near value pushes rows to the right, and Near leaves them as flowed.
            switch (textFormat.LineAlignment)
            {
                case StringAlignment.Near:
                    switch (textFormat.Alignment)
                    {
                        case StringAlignment.Near:
                            FlowLabels(labels);
                            AlignBaselines(labels);
                            break;
                        case StringAlignment.Center:
                            FlowLabels(labels);
                            AlignHorizontally(labels, true);
                            AlignBaselines(labels);
                            break;
                        default:
                            FlowLabels(labels);
                            AlignHorizontally(labels, false);
                            AlignBaselines(labels);
                            break;
                    }
                    break;
                case StringAlignment.Far:
                    switch (textFormat.Alignment)
                    {
                        case StringAlignment.Near:
                            FlowLabels(labels);
                            AlignVertically(labels, false);
                            AlignBaselines(labels);
                            break;
                        case StringAlignment.Center:
                            FlowLabels(labels);
                            AlignHorizontally(labels, true);
                            AlignVertically(labels, false);
                            AlignBaselines(labels);
                            break;
                        default:
                            FlowLabels(labels);
                            AlignHorizontally(labels, false);
                            AlignVertically(labels, false);
                            AlignBaselines(labels);
                            break;
                    }
                    break;
                default:
                    switch (textFormat.Alignment)
                    {
                        case StringAlignment.Near:
                            FlowLabels(labels);
                            AlignVertically(labels, true);
                            AlignBaselines(labels);
                            break;
                        case StringAlignment.Center:
                            FlowLabels(labels);
                            AlignHorizontally(labels, true);
                            AlignVertically(labels, true);
                            AlignBaselines(labels);
                            break;
                        default:
                            FlowLabels(labels);
                            AlignHorizontally(labels, false);
                            AlignVertically(labels, true);
                            AlignBaselines(labels);
                            break;
                    }
                    break;
            }
        }
        else
        {
            return RectangleF.Empty;
        }

        // Union of the bounds of Text labels only; whitespace and line-break labels never widen
        // the result. The first text label seeds all four edges. If no label is Text, all edges
        // stay 0 and the result is a zero rectangle at the origin rather than Empty from an early
        // return.
        float left = 0;
        float top = 0;
        float right = 0;
        float bottom = 0;
        bool bFirst = true;
        for (int i = 0; i < labels.Count; ++i)
        {
            TextLabel2 style = (TextLabel2)labels[i];

            if (style.Mode() != LabelMode.Text)
            {
                continue;
            }

            if (bFirst)
            {
                left = style.Bounds.Left;
                top = style.Bounds.Top;
                right = style.Bounds.Right;
                bottom = style.Bounds.Bottom;
                bFirst = false;
            }

            if (style.Bounds.Left < left)
            {
                left = style.Bounds.Left;
            }

            if (style.Bounds.Top < top)
            {
                top = style.Bounds.Top;
            }

            if (style.Bounds.Right > right)
            {
                right = style.Bounds.Right;
            }

            if (style.Bounds.Bottom > bottom)
            {
                bottom = style.Bounds.Bottom;
            }
        }

        // Marks layout as done so Draw does not arrange again.
        arranged = true;

        // expand range to cover extreme positions of text bounds
        return new RectangleF(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Arranges with R only when no layout exists yet. Drawing always uses the stored canvas, so
    /// after an earlier ArrangeRuns the R passed here is not used. Only Text labels are painted,
    /// each at its Bounds.Location with a typographic format and a solid brush of its TextColor.
    /// </summary>
    public void Draw(Canvas R)
    {
        if (!arranged)
        {
            ArrangeRuns(R);
        }

        foreach (TextLabel2 style in labels)
        {
            if (style.Mode() != LabelMode.Text)
            {
                continue;
            }

            Font font = style.LabelFont();
            // Converts the font's design-unit metrics to pixels by scaling the rounded-up line
            // height from GetFontHeight by unit/em. With height 20, em 2000, ascent 1600, descent
            // 400 and spacing 2300, this gives ascent 16, descent 4 and spacing 23.
            float ascent = GetFontHeight(font) * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            float descent = GetFontHeight(font) * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            float lineSpacing = GetFontHeight(font) * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            // Moves the label left by its leading (spacing minus ascent minus descent), which is 3
            // in the example above. The subtraction is written into Bounds, so the label keeps the
            // shifted X after drawing.
            style.Bounds.X -= lineSpacing - ascent - descent;

            StringFormat aFormat = new StringFormat(StringFormat.GenericTypographic);
            context.DrawString(style.Text(), style.LabelFont(), new SolidBrush(style.TextColor), style.Bounds.Location, aFormat);
        }
    }

    /// <summary>
    /// False when either the height or the width is zero or negative; ArrangeRuns then returns
    /// before storing the canvas.
    /// </summary>
    private bool HasArea()
    {
        if (area.Height <= 0)
        {
            return false;
        }

        if (area.Width <= 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Three passes over the list. The first splits each label's text on the pattern from
    /// CellsColor.b with argument 7. The second turns pattern matches into Whitespace labels. The
    /// third measures every label and scales the size by the ratios.
    /// </summary>
    private void SplitLabels(ArrayList items)
    {
        TextLabel2 lineStyle;
        string[] sepStrings;
        Regex strRegex = new Regex(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7));
        for (int i = 0; i < items.Count; i++)
        {
            lineStyle = (TextLabel2)items[i];
            // A result of one piece means nothing was split, so the label is left as it is.
            sepStrings = strRegex.Split(lineStyle.Text());

            if (sepStrings.Length <= 1)
            {
                continue;
            }

            // Inserts before the original label and advances i, so the original keeps sliding
            // right. An empty piece adds no Text label but still adds a LineBreak when another
            // piece follows it. For pieces a, empty and b, this yields Text a, LineBreak,
            // LineBreak, Text b.
            for (int j = 0; j < sepStrings.Length; j++)
            {
                if (sepStrings[j] != "")
                {
                    items.Insert(i, new TextLabel2(sepStrings[j], lineStyle.LabelFont(), lineStyle.TextColor, LabelMode.Text));
                    ++i;
                }

                if (j != sepStrings.Length - 1)
                {
                    items.Insert(i, new TextLabel2("", lineStyle.LabelFont(), lineStyle.TextColor, LabelMode.LineBreak));
                    ++i;
                }
            }

            // delete original label
            items.RemoveAt(i);
            // After RemoveAt, i is the index of the last inserted piece; decrementing lets the
            // loop increment land on the next unprocessed label, so new pieces are not split
            // again.
            --i;
        }

        Regex matchRegex = new Regex(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7));
        for (int i = 0; i < items.Count; i++)
        {
            TextLabel2 refer = (TextLabel2)items[i];
            MatchCollection matches = matchRegex.Matches(refer.Text());

            if (matches.Count <= 0)
            {
                continue;
            }

            // For text abXcd with one match X at index 2: Text ab is added because 2 is greater
            // than start 0, then Whitespace X, and start becomes 3. Because 3 is at most the last
            // index 4, the tail cd is added. A match at index 0 adds no empty leading Text label,
            // and a match at the end adds no empty tail.
            int start = 0;
            for (int m = 0; m < matches.Count; m++)
            {
                if (matches[m].Index > start)
                {
                    string before = refer.Text().Substring(start, matches[m].Index - start);
                    items.Insert(i, new TextLabel2(before, refer.LabelFont(), refer.TextColor, LabelMode.Text));
                    i++;
                }

                items.Insert(i, new TextLabel2(matches[m].Value, refer.LabelFont(), refer.TextColor, LabelMode.Whitespace));
                i++;
                start = matches[m].Index + matches[m].Value.Length;

                if (m == matches.Count - 1 && start <= refer.Text().Length - 1)
                {
                    string tail = refer.Text().Substring(start, refer.Text().Length - start);
                    items.Insert(i, new TextLabel2(tail, refer.LabelFont(), refer.TextColor, LabelMode.Text));
                    i++;
                }
            }

            // Removes the original label, now pushed to index i, and steps back so the next label
            // is examined.
            items.RemoveAt(i);
            i--;
        }

        for (int i = 0; i < items.Count; i++)
        {
            TextLabel2 refer = (TextLabel2)items[i];
            SizeF newSize;

            // A LineBreak label has empty text, so it is measured with the string from
            // CellsColor.b with argument 7. This gives it a real height, which FlowLabels uses
            // when a row ends with no text.
            if (refer.Mode() == LabelMode.LineBreak)
            {
                newSize = MeasureText(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7), refer.LabelFont());
            }
            else
            {
                newSize = MeasureText(refer.Text(), refer.LabelFont());
            }

            newSize.Width *= widthRatio;
            newSize.Height *= heightRatio;
            refer.MeasuredSize = newSize;
        }
    }

    /// <summary>
    /// Returns two strings: a head that fits within maxWidth and a remainder. Null or empty text
    /// gives two empty strings. A single character is returned whole with an empty remainder,
    /// whatever its width.
    /// </summary>
    private string[] SplitToWidth(string text, float maxWidth, Font textFont)
    {
        string[] strings;

        if (text == null || text.Length < 1)
        {
            strings = new string[2];
            strings[0] = ""; strings[1] = "";
            return strings;
        }
        if (text.Length == 1)
        {
            strings = new string[2];
            strings[0] = text; strings[1] = "";
            return strings;
        }

        strings = new string[2];

        // Grows the prefix one character at a time and stops at the first prefix wider than
        // maxWidth. For abcdef where abcd is the first to overflow (charPos 4), the head is abc
        // and the remainder starts at index 2, giving cdef. If the first character alone overflows
        // (charPos 1), the head is empty and the remainder is the whole text.
        for (int charPos = 1; charPos <= text.Length; charPos++)
        {
            string substr = text.Substring(0, charPos);
            SizeF substrSize = MeasureText(substr, textFont);
            if (substrSize.Width > maxWidth)
            {
                strings[0] = text.Substring(0, charPos - 1);
                strings[1] = text.Substring(charPos - 2 > 0 ? charPos - 2 : charPos - 1);
                break;
            }
        }

        return strings;
    }

    /// <summary>
    /// Measures with the stored canvas and a layout size large enough not to wrap on width.
    /// </summary>
    private SizeF MeasureText(string text, Font textFont)
    {
        return MeasureText(context, text, textFont, new SizeF(int.MaxValue, int.MaxValue));
    }

    private SizeF MeasureText(Canvas renderContext, string text, Font textFont, SizeF layoutSize)
    {
        // Reference line height rounded up. It decides whether a measurement is single-line (under
        // 1.5 times this value) and is the height returned for empty text, whose width is 0.
        int height = (int)Math.Ceiling((double)renderContext.Metrics().GetLineHeight(textFont));

        if (text == null || text.Length == 0)
        {
            return new SizeF(0f, height);
        }

        Regex strRegex = new Regex(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5));
        // Text that matches the pattern from CellsColor.b with argument 5, or whose last character
        // does, is measured by padding rather than by scanning pixels.
        if (strRegex.IsMatch(text) || strRegex.IsMatch(text.Substring(text.Length - 1)))
        {
            SizeF plainSize = renderContext.MeasureString(text, textFont, new PointF(0, 0), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            // A height above 1.5 lines means the text wrapped or spans several lines, and the
            // plain measurement is returned as it is.
            if (plainSize.Height > height * 1.5f)
            {
                return plainSize;
            }

            // take out extra width to ensure correct calculation
            string tmpStr = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5);
            string tmpText = tmpStr + text + tmpStr;
            SizeF maxSize = new SizeF(int.MaxValue, int.MaxValue);
            SizeF tmpTextSize = MeasureText(renderContext, tmpStr, textFont, maxSize);
            SizeF tmpText2Size = MeasureText(renderContext, tmpText, textFont, maxSize);

            // The text's width is the padded width minus two pad widths. For a padded width of 30
            // and a pad width of 8, this gives 14. A result of zero or less falls back to a fifth
            // of the line height.
            float textWidth = tmpText2Size.Width - 2f * tmpTextSize.Width;
            if (!(textWidth > 0f))
            {
                textWidth = height / 5f;
            }

            return new SizeF(textWidth, plainSize.Height);
        }

        // Typographic format with trailing spaces counted, so the measurement follows the glyph
        // advances.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF oriSize = renderContext.MeasureString(text, textFont, layoutSize, format);

        bool bNeedReMeasure = false;
        // For a single line, the pad string from CellsColor.b with argument 5 is appended and the
        // layout width is widened by one line height. The remeasure flag then selects the two-pass
        // pixel scan below.
        if (oriSize.Height < height * 1.5f)
        {
            text += MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5);
            layoutSize.Width += height;

            oriSize = renderContext.MeasureString(text, textFont, layoutSize, format);
            bNeedReMeasure = true;
        }

        // A measurement under one pixel in either dimension is returned without pixel scanning,
        // and no bitmap is created in that case.
        int bitmapHeight = (int)Math.Ceiling((double)oriSize.Height);
        if (bitmapHeight < 1 || oriSize.Width < 1f)
        {
            return oriSize;
        }

        // Scratch bitmap width is a tenth of the measured width, at least 10 pixels. Only the
        // right end of the drawn text needs to fall inside it.
        int measureWidth = (int)(oriSize.Width * 0.1);
        if (measureWidth < 10)
        {
            measureWidth = 10;
        }

        Bitmap bitmap = new Bitmap(measureWidth, bitmapHeight);
        Graphics gMeasure = Graphics.FromImage(bitmap);

        float dx = (int)Math.Ceiling((double)oriSize.Width);
        if (bNeedReMeasure)
        {
            float textWidth = dx;
            gMeasure.Clear(Color.White);
            // Draws the padded text so its measured right end sits at the bitmap's right edge. It
            // then scans columns from the right along the row at half the line height, taking one
            // off textWidth for each column checked, including the first one with a non-white
            // pixel.
            gMeasure.DrawString(text, textFont, Brushes.Black, measureWidth - textWidth, 0f, format);
            //looking for black point
            for (int i = measureWidth - 1; i >= 0; i--)
            {
                textWidth--;
                if (bitmap.GetPixel(i, height / 2).R != 255)
                {
                    break;
                }
            }

            // Repeats the scan with a second copy of the pad appended. Half the difference between
            // the two ink-end positions is then taken off the first. For textWidth 40 and
            // paddedWidth 46, the result is 40 - 3 = 37.
            text += MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5);
            SizeF paddedSize = renderContext.MeasureString(text, textFont, layoutSize, format);
            int paddedMeasureWidth = (int)(oriSize.Width * 0.1);
            if (paddedMeasureWidth < 10)
            {
                paddedMeasureWidth = 10;
            }

            float paddedWidth = (int)Math.Ceiling((double)paddedSize.Width);
            gMeasure.Clear(Color.White);
            gMeasure.DrawString(text, textFont, Brushes.Black, paddedMeasureWidth - paddedWidth, 0f, format);
            for (int i = paddedMeasureWidth - 1; i >= 0; i--)
            {
                paddedWidth--;
                if (bitmap.GetPixel(i, height / 2).R != 255)
                {
                    break;
                }
            }

            dx = textWidth - (paddedWidth - textWidth) / 2f;
        }
        else
        {
            gMeasure.Clear(Color.White);
            // Draws the text in a box of width dx whose right edge meets the bitmap's right edge,
            // then checks every row of each column from the right. dx is decremented per column
            // and restored for the first column holding ink. For dx 100 with columns 9 and 8 blank
            // and column 7 inked, the result is 98.
            gMeasure.DrawString(text, textFont, Brushes.Black, new RectangleF(measureWidth - dx, 0f, dx, bitmapHeight), format);
            //looking for black point
            for (int i = measureWidth - 1; i >= 0; i--)
            {
                dx--;
                int row = 0;
                while (row < bitmapHeight && bitmap.GetPixel(i, row).R == 255)
                {
                    row++;
                }

                if (row < bitmapHeight)
                {
                    dx++;
                    break;
                }
            }
        }

        // Releases the scratch bitmap and its Graphics on every path that created them.
        bitmap.Dispose();
        gMeasure.Dispose();

        // The width is the pixel-trimmed value, and the height is the measured height rounded up.
        return new SizeF(dx, bitmapHeight);
    }

    /// <summary>
    /// Splits the label's text at splitWidth and inserts the fitting head as a new Text label at
    /// index, placed at position. Its width is forced to headWidth rather than measured, and it
    /// keeps the original height. The original label keeps the remainder, is remeasured, and moves
    /// to index+1, so the caller's loop visits it next.
    /// </summary>
    private void InsertHead(ArrayList items, int index, TextLabel2 style, float splitWidth, float headWidth, PointF position)
    {
        string[] splitStrings = SplitToWidth(style.Text(), splitWidth, style.LabelFont());
        TextLabel2 newStyle = new TextLabel2(splitStrings[0], style.LabelFont(), style.TextColor, LabelMode.Text);
        newStyle.Bounds = new RectangleF(position, new SizeF(headWidth, style.MeasuredSize.Height));
        newStyle.MeasuredSize = newStyle.Bounds.Size;
        items.Insert(index, newStyle);

        style.Text(splitStrings[1]);
        style.MeasuredSize = MeasureText(style.Text(), style.LabelFont());
    }

    /// <summary>
    /// Wraps labels into rows starting at the area's top-left. The position is the pen, width is
    /// the room left in the row, and height is the tallest text placed in the current row.
    /// float.MinValue for height means no text yet, so the row advance falls back to lineHeight, or
    /// to the LineBreak's own height. For example, with area width 100, text 60 goes to X 0 and
    /// whitespace 5 to X 60. A following word 40 wide exceeds the 35 left and moves to the next row
    /// at X 0.
    /// </summary>
    private void FlowLabels(ArrayList items)
    {
        PointF position = area.Location;
        float height = float.MinValue;

        for (int index = 0; index < items.Count; index++)
        {
            TextLabel2 style = (TextLabel2)items[index];
            float width = area.Right - position.X;

            // A line break spans the full width at the current row's top, then moves the pen to
            // the start of the next row.
            if (style.Mode() == LabelMode.LineBreak)
            {
                style.Bounds = new RectangleF(area.X, position.Y, area.Width, style.MeasuredSize.Height);
                position.X = area.Location.X;
                position.Y += (height == float.MinValue ? style.MeasuredSize.Height : height);
                height = float.MinValue;
            }
            else if (style.Mode() == LabelMode.Whitespace)
            {
                // Whitespace that fits advances the pen. Whitespace that does not fit is clipped
                // to the remaining room, placed, and ends the row.
                if (style.MeasuredSize.Width < width)
                {
                    style.Bounds.Location = position;
                    style.Bounds.Size = style.MeasuredSize;
                    position.X += style.MeasuredSize.Width;
                }
                else
                {
                    style.MeasuredSize.Width = width;
                    style.Bounds.Location = position;
                    style.Bounds.Size = style.MeasuredSize;
                    position.X = area.X;
                    position.Y += (height == float.MinValue ? lineHeight : height);
                    height = float.MinValue;
                }
            }
            else if (style.Mode() == LabelMode.Text)
            {
                TextLabel2 previous = null;
                TextLabel2 seek = null;

                if (index > 0)
                {
                    previous = (TextLabel2)items[index - 1];
                }

                if (index + 1 < items.Count)
                {
                    seek = (TextLabel2)items[index + 1];
                }

                // At the start of the list, or directly after a text or line-break label, the
                // label is placed if it fits. An exact fit places it and ends the row, and
                // anything wider is split with InsertHead so the head fills the row and the
                // remainder starts the next.
                if (previous == null || previous.Mode() != LabelMode.Whitespace)
                {
                    if (style.MeasuredSize.Width < width)
                    {
                        style.Bounds.Location = position;
                        style.Bounds.Size = style.MeasuredSize;

                        if (height < style.MeasuredSize.Height)
                        {
                            height = style.MeasuredSize.Height;
                        }

                        position.X += style.MeasuredSize.Width;
                    }
                    else if (style.MeasuredSize.Width == width)
                    {
                        style.Bounds.Location = position;
                        style.Bounds.Size = style.MeasuredSize;

                        if (height < style.MeasuredSize.Height)
                        {
                            height = style.MeasuredSize.Height;
                        }

                        position.X += style.MeasuredSize.Width;
                        position.Y += (height == float.MinValue ? lineHeight : height);
                        height = float.MinValue;
                    }
                    else
                    {
                        InsertHead(items, index, style, width, width, position);

                        if (height < style.MeasuredSize.Height)
                        {
                            height = style.MeasuredSize.Height;
                        }

                        position.X = area.X;
                        position.Y += (height == float.MinValue ? lineHeight : height);
                        height = float.MinValue;
                    }
                }
                else if (style.MeasuredSize.Width <= width)
                {
                    // collect the following texts that belong to the same word
                    float newLen = style.MeasuredSize.Width;
                    int newIndex = index + 1;

                    while (newIndex < items.Count)
                    {
                        seek = (TextLabel2)items[newIndex];

                        if (seek.Mode() != LabelMode.Text)
                        {
                            break;
                        }

                        newLen += seek.MeasuredSize.Width;

                        if (newLen > width)
                        {
                            break;
                        }

                        ++newIndex;
                    }

                    // The whole word fits: each piece is placed side by side. index is stepped
                    // back one because the outer loop will increment it.
                    if (newLen < width)
                    {
                        for (; index < newIndex; index++)
                        {
                            seek = (TextLabel2)items[index];
                            seek.Bounds.Location = position;
                            seek.Bounds.Size = seek.MeasuredSize;

                            if (height < seek.MeasuredSize.Height)
                            {
                                height = seek.MeasuredSize.Height;
                            }

                            position.X += seek.MeasuredSize.Width;
                        }

                        index--;
                    }
                    else if (newLen == width)
                    {
                        for (; index < newIndex; index++)
                        {
                            seek = (TextLabel2)items[index];
                            seek.Bounds.Location = position;
                            seek.Bounds.Size = seek.MeasuredSize;

                            if (height < seek.MeasuredSize.Height)
                            {
                                height = seek.MeasuredSize.Height;
                            }

                            position.X += seek.MeasuredSize.Width;
                        }

                        index--;
                        position.Y += seek.MeasuredSize.Height;
                        height = float.MinValue;
                    }
                    else if (width != area.Right - position.X)
                    {
                        position.X = area.X;
                        position.Y += (height == float.MinValue ? lineHeight : height);
                        height = float.MinValue;
                        index--;
                    }
                    else
                    {
                        while (index < newIndex)
                        {
                            seek = (TextLabel2)items[index];
                            width -= seek.MeasuredSize.Width;

                            if (width < 0f)
                            {
                                if (position.X != area.X)
                                {
                                    position.X = area.X;
                                    position.Y += (height == float.MinValue ? lineHeight : height);
                                    height = float.MinValue;
                                    break;
                                }

                                InsertHead(items, index, seek, area.Width, width, position);

                                if (height < seek.MeasuredSize.Height)
                                {
                                    height = seek.MeasuredSize.Height;
                                }

                                position.X = area.X;
                                position.Y += (height == float.MinValue ? lineHeight : height);
                                height = float.MinValue;
                            }

                            seek.Bounds.Location = position;
                            seek.Bounds.Size = seek.MeasuredSize;

                            if (height < seek.MeasuredSize.Height)
                            {
                                height = seek.MeasuredSize.Height;
                            }

                            position.X += seek.MeasuredSize.Width;
                            index++;
                        }
                    }
                }
                else
                {
                    // if not fit, move to next line
                    position.X = area.X;
                    position.Y += (height == float.MinValue ? lineHeight : height);
                    height = style.MeasuredSize.Height;
                    width = area.Right - position.X;

                    if (style.MeasuredSize.Width < width)
                    {
                        style.Bounds.Location = position;
                        style.Bounds.Size = style.MeasuredSize;
                        position.X += style.MeasuredSize.Width;
                    }
                    else if (style.MeasuredSize.Width == width)
                    {
                        style.Bounds.Location = position;
                        style.Bounds.Size = style.MeasuredSize;
                        position.X = area.X;
                        position.Y += (height == float.MinValue ? lineHeight : height);
                        height = float.MinValue;
                    }
                    else
                    {
                        InsertHead(items, index, style, width, width, position);

                        if (height < style.MeasuredSize.Height)
                        {
                            height = style.MeasuredSize.Height;
                        }

                        position.X = area.X;
                        position.Y += (height == float.MinValue ? lineHeight : height);
                        height = float.MinValue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shifts each row's Text labels right by the row's slack, or by half of it when center is
    /// true. A new row is detected when a label's Y is greater than the previous one's, and line
    /// breaks are skipped. For area width 100 and row widths 30 + 5 + 40 = 75, the shift is 12.5
    /// when centered and 25 otherwise.
    /// </summary>
    private void AlignHorizontally(ArrayList items, bool center)
    {
        int rowStart = 0;
        // Starts at MaxValue so the first label never closes a row.
        float rowTop = float.MaxValue;
        float entireWidth = 0f;
        float remainWidth;
        TextLabel2 refer;

        for (int index = 0; index < items.Count; index++)
        {
            refer = (TextLabel2)items[index];

            if (refer.Mode() == LabelMode.LineBreak)
            {
                continue;
            }

            if (refer.Bounds.Y > rowTop)
            {
                // trailing separators do not count to the row width
                for (int prevPos = index - 1; prevPos > rowStart; prevPos--)
                {
                    TextLabel2 tail = (TextLabel2)items[prevPos];

                    if (tail.Mode() == LabelMode.Text)
                    {
                        break;
                    }

                    if (tail.Mode() == LabelMode.Whitespace)
                    {
                        entireWidth -= tail.MeasuredSize.Width;
                    }
                }

                remainWidth = center ? (area.Width - entireWidth) / 2f : area.Width - entireWidth;

                for (int rowPos = rowStart; rowPos < index; rowPos++)
                {
                    TextLabel2 moved = (TextLabel2)items[rowPos];

                    // Only Text labels are moved; whitespace and line-break bounds keep their
                    // flowed X.
                    if (moved.Mode() == LabelMode.Text)
                    {
                        moved.Bounds.X += remainWidth;
                    }
                }

                entireWidth = 0f;
                rowStart = index;
            }

            entireWidth += refer.MeasuredSize.Width;
            rowTop = refer.Bounds.Y;
        }

        // The last row has no following label to close it, so the same trimming and shift are
        // applied after the loop.
        for (int prevPos = items.Count - 1; prevPos > rowStart; prevPos--)
        {
            TextLabel2 tail = (TextLabel2)items[prevPos];

            if (tail.Mode() == LabelMode.Text)
            {
                break;
            }

            if (tail.Mode() == LabelMode.Whitespace)
            {
                entireWidth -= tail.MeasuredSize.Width;
            }
        }

        remainWidth = center ? (area.Width - entireWidth) / 2f : area.Width - entireWidth;

        for (int rowPos = rowStart; rowPos < items.Count; rowPos++)
        {
            TextLabel2 moved = (TextLabel2)items[rowPos];

            if (moved.Mode() == LabelMode.Text)
            {
                moved.Bounds.X += remainWidth;
            }
        }
    }

    /// <summary>
    /// Groups Text labels into rows by rising Y and records the tallest label in each row. Only
    /// rows whose labels differ in measured height are handed to ShiftToBaseline, and a row of
    /// equal heights is left untouched.
    /// </summary>
    private void AlignBaselines(ArrayList items)
    {
        int rowStart = 0;
        float minHeight = float.MaxValue;
        float maxHeight = float.MinValue;
        float rowTop = float.MaxValue;
        TextLabel2 tallest = null;

        for (int index = 0; index < items.Count; index++)
        {
            TextLabel2 refer = (TextLabel2)items[index];

            if (refer.Mode() != LabelMode.Text)
            {
                continue;
            }

            if (refer.Bounds.Y > rowTop)
            {
                if (minHeight != maxHeight)
                {
                    ShiftToBaseline(items, rowStart, index, tallest);
                }

                rowStart = index;
                minHeight = float.MaxValue;
                maxHeight = float.MinValue;
            }

            rowTop = refer.Bounds.Y;

            if (refer.MeasuredSize.Height < minHeight)
            {
                minHeight = refer.MeasuredSize.Height;
            }

            if (refer.MeasuredSize.Height > maxHeight)
            {
                maxHeight = refer.MeasuredSize.Height;
                tallest = refer;
            }
        }

        // Skips the last row when its heights are all equal or when no Text label was seen at all.
        if (minHeight == maxHeight || minHeight == float.MaxValue || maxHeight == float.MinValue || tallest == null)
        {
            return;
        }

        ShiftToBaseline(items, rowStart, items.Count, tallest);
    }

    /// <summary>
    /// Lines up the other Text labels in rows [start, end) with the tallest label's baseline. Each
    /// one moves down by (tallest ascent - own ascent - tallest leading) times heightRatio. With
    /// tallest ascent 16, leading 3 and own ascent 10, the shift is 3 pixels.
    /// </summary>
    private void ShiftToBaseline(ArrayList items, int start, int end, TextLabel2 tallest)
    {
        Font tallFont = tallest.LabelFont();
        float tallAscent = GetFontHeight(tallFont) * tallFont.FontFamily.GetCellAscent(tallFont.Style) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
        float tallDescent = GetFontHeight(tallFont) * tallFont.FontFamily.GetCellDescent(tallFont.Style) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
        float tallSpacing = GetFontHeight(tallFont) * tallFont.FontFamily.GetLineSpacing(tallFont.Style) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
        float leading = tallSpacing - tallAscent - tallDescent;

        for (int index = start; index < end; index++)
        {
            TextLabel2 refer = (TextLabel2)items[index];

            if (refer.Mode() != LabelMode.Text || (object)refer == (object)tallest)
            {
                continue;
            }

            Font font = refer.LabelFont();
            float ascent = GetFontHeight(font) * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            refer.Bounds.Y += (tallAscent - ascent - leading) * heightRatio;
        }
    }

    /// <summary>
    /// Totals the height of all rows by walking the list backwards, then adds one offset to the Y
    /// of every Text label. The offset is the full slack for bottom alignment or half of it when
    /// center is true. For area height 100 and total 40, that gives 60 or 30.
    /// </summary>
    private void AlignVertically(ArrayList items, bool center)
    {
        float rowHeight = float.MinValue;
        float rowTop = float.MinValue;
        float totalHeight = 0f;

        for (int index = items.Count - 1; index >= 0; index--)
        {
            TextLabel2 refer = (TextLabel2)items[index];

            // A line break closes the row after it. That row counts its tallest text height if the
            // next label is Text, and lineHeight otherwise, as for an empty line. A break that is
            // the last item adds nothing.
            if (refer.Mode() == LabelMode.LineBreak)
            {
                if (index < items.Count - 1)
                {
                    if (((TextLabel2)items[index + 1]).Mode() == LabelMode.Text)
                    {
                        totalHeight += rowHeight;
                    }
                    else
                    {
                        totalHeight += lineHeight;
                    }
                }

                rowHeight = float.MinValue;
                rowTop = float.MinValue;
            }
            else if (refer.Mode() == LabelMode.Text)
            {
                // Walking backwards, a Y lower than the previous label's marks a wrapped row
                // boundary, so the finished row's height is added.
                if (refer.Bounds.Y < rowTop)
                {
                    totalHeight += rowHeight;
                    rowHeight = float.MinValue;
                }

                rowTop = refer.Bounds.Y;

                if (refer.MeasuredSize.Height > rowHeight)
                {
                    rowHeight = refer.MeasuredSize.Height;
                }
            }
        }

        // Adds the topmost row, which no earlier break or row boundary has closed.
        if (rowHeight != float.MinValue)
        {
            totalHeight += rowHeight;
        }

        float offset = center ? (area.Height - totalHeight) / 2f : area.Height - totalHeight;

        for (int index = items.Count - 1; index >= 0; index--)
        {
            TextLabel2 refer = (TextLabel2)items[index];

            if (refer.Mode() == LabelMode.Text)
            {
                refer.Bounds.Y += offset;
            }
        }
    }

    /// <summary>
    /// Line height from the stored canvas's metrics, rounded up to whole pixels. It is the pixel
    /// basis for the ascent, descent and spacing conversions.
    /// </summary>
    private float GetFontHeight(Font textFont)
    {
        return (int)Math.Ceiling((double)context.Metrics().GetLineHeight(textFont));
    }
}
