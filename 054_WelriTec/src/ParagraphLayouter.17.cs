/*
 * Draws one run of text inside a layout block, applying character formatting and spreading its
 * words across the block's width. DrawTextRun normalizes the run text, resolves the text color (a
 * table cell's foreground can override it), and fills background and highlight rectangles. It then
 * measures the whole run and the run without its spacing text to get a per-gap width, and draws
 * each space-separated word, moving area.X by the word width plus that gap. Each measure and draw
 * step has two paths chosen by byx(): one uses a drawing key from MeasureRangeWithFormat, the
 * other a Font and StringFormat. The method writes LineSpacing, AbsoluteOffset and NestingLevel
 * back to block, so later users of the same block see the changed values.
 */
using System;
using System.Drawing;
using WelriTec.Formatting;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Rendering;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    internal void DrawTextRun(string runText, CharacterFormat format, ParagraphFormat paragraphFormat, RectangleF area, LayoutBlock block, sprᯯ textInfo)
    {
        // A null run draws nothing, but an empty string goes on through the measuring and drawing
        // steps.
        if (runText == null)
            return;

        runText = runText.Replace('\u001E'.ToString(), BookmarkStart.b("", 5));
        runText = runText.Replace('\u00AD'.ToString(), BookmarkStart.b("", 5));

        // The as-cast gives null if ᜀ() does not return a CharacterFormatInfo, and the next line
        // would then throw NullReferenceException.
        CharacterFormatInfo formatInfo = ((FormatHolder)format).ᜀ() as CharacterFormatInfo;
        textInfo.ᜅ = formatInfo.ᜊ();
        textInfo.ᜆ = formatInfo.ᜉ();
        textInfo.ᜈ = formatInfo.ᜂ();

        bool flag = false;

        // flag marks right-to-left text; later steps move area.X by the word width before drawing
        // and subtract gaps instead of adding them.
        if (textInfo.ᜀ == DrawingTextDirection.RightToLeft)
        {
            flag = true;
        }

        // Starts from the format's color; a cell override applies only to a paragraph in a
        // TableCell whose ForeColor is set and has nonzero alpha.
        Color color = ResolveTextColor(format);
        if (CurrentParagraph != null)
        {
            if (CurrentParagraph.IsInCell)
            {
                TableCell tableCell = CurrentParagraph.Owner as TableCell;
                if (tableCell != null && tableCell.CellFormat.ForeColor != System.Drawing.Color.Empty)
                {
                    Color foreColor = tableCell.CellFormat.ForeColor;
                    if (foreColor.A > 0)
                    {
                        // Given the outer checks, the second condition is always true when
                        // reached, so a visible cell ForeColor always replaces the format color.
                        if (tableCell.CellFormat.BackColor != System.Drawing.Color.Empty && tableCell.CellFormat.BackColor.A > 0)
                        {
                            color = tableCell.CellFormat.ForeColor;
                        }
                        else if (tableCell.CellFormat.ForeColor != System.Drawing.Color.Empty && tableCell.CellFormat.ForeColor.A > 0)
                        {
                            color = tableCell.CellFormat.ForeColor;
                        }
                        else if (tableCell.TextureStyle != TextureStyle.TextureNone)
                        {
                            color = tableCell.CellFormat.ForeColor;
                        }
                    }
                }
            }
        }
        CreateBrush(color);

        // The background fill covers the whole area, and only when TextBackgroundColor is set and
        // format.ᜇ(9) returns true.
        if (format.TextBackgroundColor != System.Drawing.Color.Empty && format.ᜇ(9))
        {
            if (byx())
                ᜍ().ᜀ(format.TextBackgroundColor, area);
            else
            {
                SolidBrush solidBrushTextBackgroundColor = CreateBrush(format.TextBackgroundColor);
                ᜐ().FillRectangle(solidBrushTextBackgroundColor, area.X, area.Y, area.Width, area.Height);
            }
        }

        // rectangleFSpan is a copy of area passed by ref, so the measuring calls can change it
        // without moving area.
        RectangleF rectangleFSpan = area;

        Font font = null;
        StringFormat stringFormat = null;
        __ndf9c5f253ebabc29df565b46 drawingKey = null;

        if (byx())
        {
            drawingKey = MeasureRangeWithFormat(CurrentRange, format, ref rectangleFSpan);
        }
        else
        {
            font = GetRangeFontWithFormat(CurrentRange, format, ref rectangleFSpan);
            stringFormat = BuildStringFormat(format);
        }

        string[] strArray;
        // Uppercasing comes before the split and the measurements, so words and widths all use the
        // uppercased text.
        if (formatInfo.ᜆ())
        {
            runText = runText.ToUpper();
        }

        // Split blocks drop trailing spaces so they add neither words nor width.
        if (block.IsSplit)
        {
            runText = runText.TrimEnd(' ');
        }

        // This split keeps empty entries, so "a  b" gives three entries; that count is compared
        // with NestingLevel + 1 below. text swaps \x0016 for spaces only for measuring.
        strArray = runText.Split(' ');
        string text = runText.Replace('\x0016', ' ');

        SizeF sz;
        // The highlight is drawn before the text, from area's top-left, with the measured width
        // plus block.LineSpacing and the measured height.
        if (format.HighlightColor != System.Drawing.Color.Empty && format.ᜇ(20))
        {
            if (byx())
                sz = MeasureString7(text, drawingKey, stringFormat);
            else
                sz = MeasureStringWithFont(text, format.Font, stringFormat);

            if (format.IsSmallCaps)
            {
                if (byx())
                    sz = MeasureString6(text, drawingKey, stringFormat, true);
                else
                    sz = MeasureFormattedText(text, format.Font, stringFormat, true);
            }

            // Measured sizes are made non-negative before they are used as rectangle sizes.
            sz = new SizeF(Math.Abs(sz.Width), Math.Abs(sz.Height));

            if (format.CharacterSpacing != 0)
            {
                sz = AdjustSizeWidth(sz, text.Length, format.CharacterSpacing);
            }

            if (byx())
                ᜍ().ᜀ(format.HighlightColor, area.X, area.Y, sz.Width + block.LineSpacing, sz.Height);
            else
            {
                SolidBrush solidBrush = new SolidBrush(format.HighlightColor);
                try
                {
                    ᜐ().FillRectangle(solidBrush, area.X, area.Y, sz.Width + block.LineSpacing, sz.Height);
                }
                finally
                {
                    if (solidBrush != null) solidBrush.Dispose();
                }
            }
        }

        // szText becomes the full run width including spaces; it is kept as end further down.
        SizeF szText;
        if (byx())
            szText = MeasureString7(text, drawingKey, stringFormat);
        else
            szText = MeasureStringWithFont(text, font, stringFormat);

        if (formatInfo.ᜊ())
        {
            if (byx())
                szText = MeasureString6(text, drawingKey, stringFormat, true);
            else
                szText = MeasureFormattedText(text, font, stringFormat, true);
        }

        szText = new SizeF(Math.Abs(szText.Width), Math.Abs(szText.Height));


        if (formatInfo.ᜉ() != 0)
        {
            // runText and text have the same length, since replacing one char with another keeps
            // length.
            szText = AdjustSizeWidth(szText, runText.Length, format.CharacterSpacing);

        }

        RectangleF rt;
        rt = block.Bounds();
        // If the run plus LineSpacing is wider than the block, LineSpacing shrinks by the
        // overflow. Example: bounds width 100, text 90, LineSpacing 20 gives suppliedWidth -10 and
        // LineSpacing 10; with NestingLevel 2, AbsoluteOffset becomes 5.
        if (rt.Width < Convert.ToSingle(szText.Width + block.LineSpacing))
        {
            if (runText != string.Empty)
            {
                RectangleF areaToWriteF = block.Bounds();
                float suppliedWidth = areaToWriteF.Width - Convert.ToSingle(szText.Width + block.LineSpacing);
                block.LineSpacing = block.LineSpacing + suppliedWidth;
                block.AbsoluteOffset = (block.NestingLevel != 0) ? Convert.ToSingle(block.LineSpacing / block.NestingLevel) : 0;
            }
        }

        // trimmedText drops every LeadingText occurrence, so its measured width is the run without
        // its spacing glyphs.
        string trimmedText = runText.Replace(LeadingText, string.Empty).Replace('\x0016', ' ');
        // When the word count does not match NestingLevel + 1, leading and trailing space
        // characters are counted to see whether they explain the mismatch.
        if (strArray.Length != block.NestingLevel + 1)
        {
            string leftMarker = string.Empty;
            string rightMarker = string.Empty;
            int leftMarkerCount = 0;
            int rightMarkerCount = 0;
            bool isLeftMarker = false;
            bool isRightMarker = false;

            // One LeadingText copy is added to leftMarker for each leading char that IsAsciiSpace
            // accepts, stopping at the first one it rejects.
            if (runText.StartsWith(BookmarkStart.b("", 5)))
            {
                string breakline = runText;
                foreach (char c in breakline)
                {
                    if (IsAsciiSpace(c))
                    {
                        leftMarker += LeadingText;
                        leftMarkerCount += 1;
                        continue;
                    }
                    break;
                }
                isLeftMarker = true;
            }

            if (runText.EndsWith(BookmarkStart.b("", 5)))
            {
                // The loop stops above index 0, so runText[0] is never counted from the right end.
                int tempI = runText.Length - 1;
                while (tempI > 0)
                {
                    if (IsAsciiSpace(runText[tempI]))
                    {
                        rightMarker += LeadingText;
                        rightMarkerCount += 1;
                        tempI -= 1;
                        continue;
                    }
                    break;
                }
                isRightMarker = true;
            }

            // The first matching case wins, in the order left only, both ends, right only; each
            // removes the marker string and puts the edge LeadingText copies back.
            if (strArray.Length - leftMarkerCount == block.NestingLevel + 1)
            {
                trimmedText = leftMarker + runText.Replace(BookmarkStart.b("", 5), string.Empty);
            }
            else if (strArray.Length - leftMarkerCount - rightMarkerCount == block.NestingLevel + 1)
            {
                trimmedText = leftMarker + runText.Replace(BookmarkStart.b("", 5), string.Empty) + rightMarker;
            }
            else if (strArray.Length - rightMarkerCount == block.NestingLevel + 1)
            {
                trimmedText = runText.Replace(BookmarkStart.b("", 5), string.Empty) + rightMarker;
            }

            // Splitting again without empty entries means runs of spaces no longer produce empty
            // words; the edge markers are then joined to the first and last word.
            strArray = runText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (strArray.Length > 0)
            {
                if (isLeftMarker)
                {
                    strArray[0] = leftMarker + strArray[0];
                }
                if (isRightMarker)
                {
                    strArray[strArray.Length - 1] = strArray[strArray.Length - 1] + rightMarker;
                }
            }
        }

        // end minus the trimmed width below is the total spacing width to share among the gaps.
        float end = szText.Width;
        if (byx())
        {
            szText = MeasureString7(trimmedText, drawingKey, stringFormat);
        }
        else
        {
            szText = MeasureStringWithFont(trimmedText, font, stringFormat);
        }


        if (format.IsSmallCaps)
        {
            if (byx())
                szText = MeasureString6(trimmedText, drawingKey, stringFormat, true);
            else
                szText = MeasureFormattedText(trimmedText, font, stringFormat, true);
        }

        if (format.CharacterSpacing != 0)
        {
            szText = AdjustSizeWidth(szText, trimmedText.Length, format.CharacterSpacing);

        }

        float trimmedWidth = Math.Abs(szText.Width);

        // NestingLevel is set from the word count only when it is still zero and there is more
        // than one word; it is the divisor for gap.
        if (strArray.Length > 1 && block.NestingLevel == 0)
        {
            block.NestingLevel = strArray.Length;
        }

        float gap;
        if (block.NestingLevel != 0)
        {
            // Example: end 120, trimmedWidth 100 and NestingLevel 4 give a gap of 5 per space.
            gap = (end - trimmedWidth) / block.NestingLevel;
        }
        else
        {
            gap = 0;
        }

        int m = 0;
        int n = strArray.Length;

        // Each word is measured again on its own so its exact width decides how far area.X moves.
        while (m < n)
        {
            string subText = strArray[m].Replace('\x0016', ' ');

            if (format.AllCaps)
                subText = subText.ToUpper();

            SizeF szSpan;
            if (byx())
            {
                szSpan = MeasureString7(subText, drawingKey, stringFormat);
            }
            else
            {
                szSpan = MeasureStringWithFont(subText, font, stringFormat);
            }

            if (format.IsSmallCaps)
            {
                if (byx())
                    szSpan = MeasureString6(subText, drawingKey, stringFormat, true);
                else
                    szSpan = MeasureFormattedText(subText, font, stringFormat, true);
            }

            SizeF szSubText = szSpan;


            // Character spacing is applied only to words longer than one char.
            if (format.CharacterSpacing != 0 && subText.Length > 1)
            {
                szSubText = AdjustSizeWidth(szSubText, subText.Length, format.CharacterSpacing);

            }


            float spanWidth = szSubText.Width;
            if (flag)
            {
                area.X = area.X + spanWidth;
            }

            // For the last word of a multi-word left-to-right run, X moves so the word ends at the
            // block's right edge. Example: right 300, X 250, width 30 moves X to 270.
            if (m == strArray.Length - 1 && !flag && strArray.Length > 1)
            {
                float areaToWriteRight = block.Bounds().Right;

                if (area.X + spanWidth < areaToWriteRight)
                {
                    float areaToWriteWidth = block.Bounds().Right - (area.X + spanWidth);
                    area.X += areaToWriteWidth;
                }
            }

            // Wide-char words are drawn into the full area; others into a rectangle exactly
            // spanWidth wide.
            if (ContainsWideChars(subText))
            {
                // Emboss and engrave draw a gray copy offset by +0.2 or -0.2 in both axes first,
                // so the main text drawn after lies on top.
                if (format.Emboss)
                {
                    if (byx())
                        DrawText(subText, textInfo, drawingKey, System.Drawing.Color.Gray, new RectangleF(area.X + 0.2f, area.Y + 0.2f, area.Width, area.Height), stringFormat);
                    else
                        MeasureTextLength(subText, textInfo, font, System.Drawing.Color.Gray, new RectangleF(area.X + 0.2f, area.Y + 0.2f, area.Width, area.Height), stringFormat);
                }

                if (format.Engrave)
                {
                    if (byx())
                        DrawText(subText, textInfo, drawingKey, System.Drawing.Color.Gray, new RectangleF(area.X - 0.2f, area.Y - 0.2f, area.Width, area.Height), stringFormat);
                    else
                        MeasureTextLength(subText, textInfo, font, System.Drawing.Color.Gray, new RectangleF(area.X - 0.2f, area.Y - 0.2f, area.Width, area.Height), stringFormat);
                }

                if (byx())
                    DrawText(subText, textInfo, drawingKey, color, area, stringFormat);
                else
                    MeasureTextLength(subText, textInfo, font, color, area, stringFormat);
            }
            else
            {
                float spanHeight = area.Height;
                // The height becomes unbounded when IsDirty() is true and IsDrawingEnabled() is
                // false.
                if (IsDirty() && !IsDrawingEnabled())
                    spanHeight = float.MaxValue;

                RectangleF spanRect = new RectangleF(area.X, area.Y, spanWidth, spanHeight);

                if (format.Emboss)
                {
                    if (byx())
                        DrawText(subText, textInfo, drawingKey, System.Drawing.Color.Gray, new RectangleF(spanRect.X + 0.2f, spanRect.Y + 0.2f, spanRect.Width, spanRect.Height), stringFormat);
                    else
                        MeasureTextLength(subText, textInfo, font, System.Drawing.Color.Gray, new RectangleF(spanRect.X + 0.2f, spanRect.Y + 0.2f, spanRect.Width, spanRect.Height), stringFormat);
                }

                if (format.Engrave)
                {
                    if (byx())
                        DrawText(subText, textInfo, drawingKey, System.Drawing.Color.Gray, new RectangleF(spanRect.X - 0.2f, spanRect.Y - 0.2f, spanRect.Width, spanRect.Height), stringFormat);
                    else
                        MeasureTextLength(subText, textInfo, font, System.Drawing.Color.Gray, new RectangleF(spanRect.X - 0.2f, spanRect.Y - 0.2f, spanRect.Width, spanRect.Height), stringFormat);
                }

                if (byx())
                    DrawText(subText, textInfo, drawingKey, color, spanRect, stringFormat);
                else
                    MeasureTextLength(subText, textInfo, font, color, spanRect, stringFormat);
            }

            // For page-break blocks X moves by word width plus gap (minus gap for right-to-left)
            // and no spacing text is drawn.
            if (block.IsPageBreak)
            {
                if (flag)
                    area.X = area.X + spanWidth - gap;
                else
                    area.X = area.X + spanWidth + gap;
            }
            else
            {
                if (!flag)
                    area.X = area.X + spanWidth;

                bool underline;
                // Underline comes from the drawing key's style bits on that path, otherwise from
                // the Font, and is false when neither exists.
                if ((object)drawingKey != null)
                    underline = (drawingKey.ᜂ() & FontStyle.Underline) == FontStyle.Underline;
                else if (font != null)
                    underline = font.Underline;
                else
                    underline = false;

                if (underline)
                {
                    // Underlined gaps after every word but the last are filled with LeadingText
                    // pieces. Their count is the ceiling of (gap + AbsoluteOffset) / gap, and the
                    // last piece takes the remainder. Example: gap 5, AbsoluteOffset 7 gives a
                    // total of 12, remainder 2, and three pieces of widths 5, 5 and 2.
                    if (m < n - 1)
                    {
                        float lineWidth = gap;
                        float lineBreakWhiteSpace = gap + block.AbsoluteOffset;
                        float gapWidth = lineBreakWhiteSpace % gap;
                        int lineMultiplier = (int)(lineBreakWhiteSpace / gap);
                        if (gapWidth > 0.0f)
                        {
                            lineMultiplier += 1;
                        }

                        for (int k = 0; k < lineMultiplier; k++)
                        {
                            if ((k + 1 == lineMultiplier) && (gapWidth > 0.0f))
                            {
                                lineWidth = gapWidth;
                            }

                            RectangleF lineRect = new RectangleF(area.X, area.Y, lineWidth, area.Height);
                            if (byx())
                                DrawText(LeadingText, textInfo, drawingKey, color, lineRect, stringFormat);
                            else
                                MeasureTextLength(LeadingText, textInfo, font, color, lineRect, stringFormat);

                            if (flag)
                                area.X -= lineWidth;
                            else
                                area.X += lineWidth;
                        }
                    }
                }
                else
                {
                    // Without underline, one LeadingText piece of width gap + AbsoluteOffset is
                    // drawn, after the last word too, and X moves past it.
                    float spaceWidth = gap + block.AbsoluteOffset;
                    RectangleF spaceRect = new RectangleF(area.X, area.Y, spaceWidth, area.Height);
                    if (byx())
                        DrawText(LeadingText, textInfo, drawingKey, color, spaceRect, stringFormat);
                    else
                        MeasureTextLength(LeadingText, textInfo, font, color, spaceRect, stringFormat);

                    if (flag)
                        area.X -= spaceWidth;
                    else
                        area.X += spaceWidth;
                }
            }

            m++;
        }
    }
}
