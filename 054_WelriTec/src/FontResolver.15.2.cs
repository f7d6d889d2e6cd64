/*
 * Draws one run of text into a line's rectangle, spreading its words to fill the line's box when
 * that box is wider than the text. The canvas path works with a font handle, and the Graphics path
 * works with a Font and StringFormat. Both paths end at the same drawing helpers. The run's text
 * is measured three ways: the whole run, the run with gap placeholders removed, and each word
 * alone. From these measurements it works out how wide each gap between words must be, and it
 * writes the new spacing back into lineItem through Scale, Thickness and Level. It then draws the
 * words left to right, or right to left when redrawCriteria.Mode asks for it, with a gap of that
 * width after each word.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
    internal void DrawTextRun(string text, CharacterFormat cFormat, ParagraphFormat pFormat, RectangleF rect, LayoutItem lineItem, DrawState redrawCriteria)
    {
        // A null run draws nothing, not even its background or highlight.
        if (text == null)
        {
            return;
        }
        // Non-breaking and soft hyphens are turned into the hidden marker.
        text = text.Replace(((char)30).ToString(), BookmarkStart.hidden);
        text = text.Replace(((char)173).ToString(), BookmarkStart.hidden);
        // The clone must be a CharacterMetrics, because loc1 is used below without a null check.
        CharacterMetrics loc1 = ((FormatAdapter)cFormat).Clone() as CharacterMetrics;

        // Small caps, spacing and position are copied into redrawCriteria before any drawing, so
        // that every DrawRunText or MeasureText call below gets them.
        redrawCriteria.IsSmallCaps = loc1.IsSmallCaps();
        redrawCriteria.CharacterSpacing = loc1.CharacterSpacing();
        redrawCriteria.Position = loc1.Position();

        bool isRightToLeft = false;
        if (redrawCriteria.Mode == RenderMode2.RightToLeft)
        {
            isRightToLeft = true;
        }

        Color cForeColor = GetTextColor(cFormat);
        TableCell cell = null;

        // A table cell's foreground color overrides the run's color whenever the cell has a
        // non-empty foreground color with nonzero alpha, since one of the first two branches is
        // then always taken.
        if (CurrentParagraph != null && CurrentParagraph.IsInCell)
        {
            cell = CurrentParagraph.Owner as TableCell;

            if (cell != null && cell.CellFormat.ForeColor != Color.Empty && cell.CellFormat.ForeColor.A > 0)
            {
                if (cell.CellFormat.BackColor != Color.Empty && cell.CellFormat.BackColor.A > 0)
                    cForeColor = cell.CellFormat.ForeColor;
                else if (cell.CellFormat.ForeColor != Color.Empty && cell.CellFormat.ForeColor.A > 0)
                    cForeColor = cell.CellFormat.ForeColor;
                else if (cell.TextureStyle != TextureStyle.TextureNone)
                    cForeColor = cell.CellFormat.ForeColor;
            }
        }
        GetBrush(cForeColor);

        //Text Background
        if (cFormat.TextBackgroundColor != Color.Empty && cFormat.HasKey(9))
        {
            // The background fill covers the whole run rectangle, is drawn before the highlight
            // and text, and so lies beneath them.
            if (UseCanvas())
            {
                GetCanvas().FillRectangle(cFormat.TextBackgroundColor, rect);
            }
            else
            {
                SolidBrush backBrush = GetBrush(cFormat.TextBackgroundColor);
                GetGraphics().FillRectangle(backBrush, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }

        RectangleF fontRect = rect;
        Font drawFont = null;
        StringFormat strFormat = null;
        FontHandle fontHandle = null;

        // UseCanvas() is asked again at every later branch, so it must give the same answer for
        // the whole call; otherwise a branch would use a fontHandle or drawFont that is still
        // null.
        if (UseCanvas())
        {
            fontHandle = MeasureRangeWithFormat(CurrentRange, cFormat, ref fontRect);
        }
        else
        {
            drawFont = ResolveFormatFont(CurrentRange, cFormat, ref fontRect);
            strFormat = CreateStringFormat(cFormat);
        }

        if (loc1.IsAllCaps())
        {
            text = text.ToUpper();
        }
        // Trailing spaces of a wrapped line are dropped so that they add no width or empty words.
        if (lineItem.IsWrapped())
        {
            text = text.TrimEnd(' ');
        }

        // The split runs before char 22 becomes a space, so that character joins words instead of
        // separating them.
        string[] spaces = text.Split(' ');
        string displayText = text.Replace((char)22, ' ');

        // The highlight is as wide as the measured text plus lineItem.Scale(), so it also covers
        // the extra width added to the line.
        if (cFormat.HighlightColor != Color.Empty && cFormat.HasKey(20))
        {
            SizeF size;
            if (UseCanvas())
                size = MeasureText(displayText, fontHandle, strFormat);
            else
                size = MeasureTextWithFont(displayText, cFormat.Font, strFormat);

            if (cFormat.IsSmallCaps)
            {
                if (UseCanvas())
                    size = MeasureTextWithBreaks(displayText, fontHandle, strFormat, true);
                else
                    size = MeasureText(displayText, cFormat.Font, strFormat, true);
            }
            // Widths are made positive before use, because the later arithmetic treats them as
            // lengths.
            size = new SizeF(Math.Abs(size.Width), Math.Abs(size.Height));

            if (cFormat.CharacterSpacing != 0)
            {
                size = ScaleSize(size, displayText.Length, cFormat.CharacterSpacing);
            }

            if (UseCanvas())
            {
                GetCanvas().FillRectangle(cFormat.HighlightColor, rect.X, rect.Y, size.Width + lineItem.Scale(), size.Height);
            }
            else
            {
                using (SolidBrush shadeBackground = new SolidBrush(cFormat.HighlightColor))
                {
                    GetGraphics().FillRectangle(shadeBackground, rect.X, rect.Y, size.Width + lineItem.Scale(), size.Height);
                }
            }
        }

        SizeF textSize;
        if (UseCanvas())
            textSize = MeasureText(displayText, fontHandle, strFormat);
        else
            textSize = MeasureTextWithFont(displayText, drawFont, strFormat);

        if (loc1.IsSmallCaps())
        {
            if (UseCanvas())
                textSize = MeasureTextWithBreaks(displayText, fontHandle, strFormat, true);
            else
                textSize = MeasureText(displayText, drawFont, strFormat, true);
        }
        textSize = new SizeF(Math.Abs(textSize.Width), Math.Abs(textSize.Height));

        if (loc1.CharacterSpacing() != 0f)
        {
            textSize = ScaleSize(textSize, text.Length, cFormat.CharacterSpacing);
        }

        RectangleF bounds = lineItem.Box();
        // When the box has room to spare, the slack goes into Scale and is shared out as
        // Thickness. For example, with box width 200, text width 170 and Scale 10, the slack is 20
        // and Scale becomes 30. A Level of 3 then gives a Thickness of 10.
        if (bounds.Width >= Convert.ToSingle(textSize.Width + lineItem.Scale()) && text != string.Empty)
        {
            RectangleF box = lineItem.Box();
            float actualSpaceWidth = box.Width - Convert.ToSingle(textSize.Width + lineItem.Scale());
            lineItem.Scale(lineItem.Scale() + actualSpaceWidth);
            lineItem.Thickness(lineItem.Level() != 0 ? Convert.ToSingle(lineItem.Scale() / lineItem.Level()) : 0f);
        }

        // strippedText is the run without its gap placeholders, and its width is compared against
        // the full width to find the gap size.
        string strippedText = text.Replace(fallbackText, string.Empty).Replace((char)22, ' ');

        // Level is expected to be one less than the word count. When the split disagrees, the
        // leading and trailing characters that IsSpaceChar accepts are counted and turned into
        // fallbackText prefixes and suffixes.
        if (spaces.Length != lineItem.Level() + 1)
        {
            string LstBkmrkVarStart = string.Empty;
            string LstBkmrkVarEnd = string.Empty;
            int BkmrkCounter = 0;
            int BkmrkCounter_End = 0;
            bool isStart = false;
            bool isEnd = false;
            if (text.StartsWith(BookmarkStart.hidden))
            {
                string strVar = text;
                int idx = 0;
                while (idx < strVar.Length)
                {
                    char chrVar = strVar[idx];
                    if (IsSpaceChar(chrVar))
                    {
                        LstBkmrkVarStart += fallbackText;
                        BkmrkCounter++;
                        idx++;
                    }
                    else
                    {
                        break;
                    }
                }
                isStart = true;
            }

            if (text.EndsWith(BookmarkStart.hidden))
            {
                int end = text.Length - 1;
                // The scan stops at index 1, so the first character is never counted as a trailing
                // one.
                while (end > 0)
                {
                    if (IsSpaceChar(text[end]))
                    {
                        LstBkmrkVarEnd += fallbackText;
                        BkmrkCounter_End++;
                        end--;
                    }
                    else
                    {
                        break;
                    }
                }
                isEnd = true;
            }

            // The three checks try the leading run alone, then both runs, then the trailing run
            // alone. The first count that matches Level + 1 decides how strippedText is rebuilt;
            // if none matches, strippedText keeps its earlier value.
            if (spaces.Length - BkmrkCounter == lineItem.Level() + 1)
            {
                strippedText = LstBkmrkVarStart + text.Replace(BookmarkStart.hidden, string.Empty);
            }
            else if (spaces.Length - BkmrkCounter - BkmrkCounter_End == lineItem.Level() + 1)
            {
                strippedText = LstBkmrkVarStart + text.Replace(BookmarkStart.hidden, string.Empty) + LstBkmrkVarEnd;
            }
            else if (spaces.Length - BkmrkCounter_End == lineItem.Level() + 1)
            {
                strippedText = text.Replace(BookmarkStart.hidden, string.Empty) + LstBkmrkVarEnd;
            }

            // Splitting again without empty entries drops runs of spaces. The counted prefix and
            // suffix are then joined back onto the first and last words, so that their width is
            // drawn with them.
            spaces = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (spaces.Length > 0)
            {
                if (isStart)
                {
                    spaces[0] = LstBkmrkVarStart + spaces[0];
                }
                if (isEnd)
                {
                    spaces[spaces.Length - 1] = spaces[spaces.Length - 1] + LstBkmrkVarEnd;
                }
            }
        }

        float availWidth = textSize.Width;

        SizeF size1;
        if (UseCanvas())
            size1 = MeasureText(strippedText, fontHandle, strFormat);
        else
            size1 = MeasureTextWithFont(strippedText, drawFont, strFormat);

        if (cFormat.IsSmallCaps)
        {
            if (UseCanvas())
                size1 = MeasureTextWithBreaks(strippedText, fontHandle, strFormat, true);
            else
                size1 = MeasureText(strippedText, drawFont, strFormat, true);
        }

        if (cFormat.CharacterSpacing != 0)
        {
            size1 = ScaleSize(size1, strippedText.Length, cFormat.CharacterSpacing);
        }
        // For example, availWidth 120, lstPkgWidth 100 and Level 4 give a tWordSpace of 5 per gap.
        float lstPkgWidth = Math.Abs(size1.Width);

        // A run with several words but a Level of 0 takes its word count as Level, so the gap
        // width below is not forced to zero. Thickness was already set from the earlier Level.
        if (spaces.Length > 1 && lineItem.Level() == 0)
        {
            lineItem.Level(spaces.Length);
        }

        float tWordSpace = lineItem.Level() != 0 ? (availWidth - lstPkgWidth) / lineItem.Level() : 0f;

        for (int Cnt = 0; Cnt < spaces.Length; Cnt++)
        {
            // Each word is measured on its own, with the same caps, small caps and spacing rules
            // as the whole run. Spacing scaling is skipped for one-character words.
            string strToBeDrawn = spaces[Cnt].Replace((char)22, ' ');
            if (cFormat.AllCaps)
            {
                strToBeDrawn = strToBeDrawn.ToUpper();
            }

            SizeF wordSize;
            if (UseCanvas())
                wordSize = MeasureText(strToBeDrawn, fontHandle, strFormat);
            else
                wordSize = MeasureTextWithFont(strToBeDrawn, drawFont, strFormat);

            if (cFormat.IsSmallCaps)
            {
                if (UseCanvas())
                    wordSize = MeasureTextWithBreaks(strToBeDrawn, fontHandle, strFormat, true);
                else
                    wordSize = MeasureText(strToBeDrawn, drawFont, strFormat, true);
            }

            if (cFormat.CharacterSpacing != 0 && strToBeDrawn.Length > 1)
            {
                wordSize = ScaleSize(wordSize, strToBeDrawn.Length, cFormat.CharacterSpacing);
            }

            float wdBreakWidth = wordSize.Width;

            // In right-to-left mode the pen moves past the word before drawing it, and the gaps
            // below move it back leftward.
            if (isRightToLeft)
            {
                rect.X = rect.X + wdBreakWidth;
            }

            // The last word of a justified line is pushed to the right edge.
            if (Cnt == spaces.Length - 1 && !isRightToLeft && spaces.Length > 1 && rect.X + wdBreakWidth < lineItem.Box().Right)
            {
                RectangleF box = lineItem.Box();
                // For example, with a box right edge of 300, rect.X at 250 and a word width of 40,
                // the shift is 10, so the word ends exactly at 300.
                float shift = box.Right - (rect.X + wdBreakWidth);
                rect.X += shift;
            }

            // Single-byte text is drawn in the full run rectangle. Other text gets a rectangle as
            // wide as the word, and it may be unbounded in height when overflow is allowed on
            // screen.
            if (IsSingleByteText(strToBeDrawn))
            {
                if (cFormat.Emboss)
                {
                    // Emboss and engrave draw a gray copy offset by 0.2 down-right or up-left, and
                    // the colored text drawn afterward covers most of it.
                    RectangleF embossRect = new RectangleF(rect.X + 0.2f, rect.Y + 0.2f, rect.Width, rect.Height);
                    if (UseCanvas())
                        DrawRunText(strToBeDrawn, redrawCriteria, fontHandle, Color.Gray, embossRect, strFormat);
                    else
                        MeasureText(strToBeDrawn, redrawCriteria, drawFont, Color.Gray, embossRect, strFormat);
                }
                if (cFormat.Engrave)
                {
                    RectangleF engraveRect = new RectangleF(rect.X - 0.2f, rect.Y - 0.2f, rect.Width, rect.Height);
                    if (UseCanvas())
                        DrawRunText(strToBeDrawn, redrawCriteria, fontHandle, Color.Gray, engraveRect, strFormat);
                    else
                        MeasureText(strToBeDrawn, redrawCriteria, drawFont, Color.Gray, engraveRect, strFormat);
                }

                if (UseCanvas())
                    DrawRunText(strToBeDrawn, redrawCriteria, fontHandle, cForeColor, rect, strFormat);
                else
                    MeasureText(strToBeDrawn, redrawCriteria, drawFont, cForeColor, rect, strFormat);
            }
            else
            {
                float drawHeight = rect.Height;
                // Overflow height is only used when not printing, so printed output stays clipped
                // to the run's height.
                if (AllowOverflow() && !IsPrinting())
                {
                    drawHeight = float.MaxValue;
                }
                RectangleF wordRect = new RectangleF(rect.X, rect.Y, wdBreakWidth, drawHeight);

                if (cFormat.Emboss)
                {
                    RectangleF embossRect = new RectangleF(wordRect.X + 0.2f, wordRect.Y + 0.2f, wordRect.Width, wordRect.Height);
                    if (UseCanvas())
                        DrawRunText(strToBeDrawn, redrawCriteria, fontHandle, Color.Gray, embossRect, strFormat);
                    else
                        MeasureText(strToBeDrawn, redrawCriteria, drawFont, Color.Gray, embossRect, strFormat);
                }
                if (cFormat.Engrave)
                {
                    RectangleF engraveRect = new RectangleF(wordRect.X - 0.2f, wordRect.Y - 0.2f, wordRect.Width, wordRect.Height);
                    if (UseCanvas())
                        DrawRunText(strToBeDrawn, redrawCriteria, fontHandle, Color.Gray, engraveRect, strFormat);
                    else
                        MeasureText(strToBeDrawn, redrawCriteria, drawFont, Color.Gray, engraveRect, strFormat);
                }

                if (UseCanvas())
                    DrawRunText(strToBeDrawn, redrawCriteria, fontHandle, cForeColor, wordRect, strFormat);
                else
                    MeasureText(strToBeDrawn, redrawCriteria, drawFont, cForeColor, wordRect, strFormat);
            }

            // For repeated line items, the pen moves by the word width plus or minus tWordSpace,
            // and no gap is drawn.
            if (lineItem.IsRepeated())
            {
                if (isRightToLeft)
                    rect.X = rect.X + wdBreakWidth - tWordSpace;
                else
                    rect.X = rect.X + wdBreakWidth + tWordSpace;
                continue;
            }

            if (!isRightToLeft)
            {
                rect.X = rect.X + wdBreakWidth;
            }

            // The underline state is read from whichever font object this path created. When
            // neither exists, the run counts as not underlined.
            bool isUnderlined;
            if (fontHandle != null)
                isUnderlined = (fontHandle.GetStyle() & FontStyle.Underline) == FontStyle.Underline;
            else if (drawFont != null)
                isUnderlined = drawFont.Underline;
            else
                isUnderlined = false;

            if (isUnderlined)
            {
                // An underlined gap is drawn after every word except the last. Its span is
                // tWordSpace + Thickness, cut into pieces of tWordSpace with the remainder last.
                // For example, tWordSpace 4 and Thickness 6 give a span of 10 and pieces of 4, 4
                // and 2.
                if (Cnt < spaces.Length - 1)
                {
                    float segmentWidth = tWordSpace;
                    float spanWidth = tWordSpace + lineItem.Thickness();
                    float remainder = spanWidth % tWordSpace;
                    int segmentCount = (int)(spanWidth / tWordSpace);
                    segmentCount = remainder > 0f ? segmentCount + 1 : segmentCount;

                    for (int j = 0; j < segmentCount; j++)
                    {
                        if (j + 1 == segmentCount && remainder > 0f)
                        {
                            segmentWidth = remainder;
                        }
                        RectangleF segmentRect = new RectangleF(rect.X, rect.Y, segmentWidth, rect.Height);
                        if (UseCanvas())
                            DrawRunText(fallbackText, redrawCriteria, fontHandle, cForeColor, segmentRect, strFormat);
                        else
                            MeasureText(fallbackText, redrawCriteria, drawFont, cForeColor, segmentRect, strFormat);

                        if (isRightToLeft)
                            rect.X -= segmentWidth;
                        else
                            rect.X += segmentWidth;
                    }
                }
            }
            else
            {
                // Without an underline, one gap of tWordSpace + Thickness is drawn after every
                // word, including the last, and the pen moves across it.
                float gapWidth = tWordSpace + lineItem.Thickness();
                RectangleF gapRect = new RectangleF(rect.X, rect.Y, gapWidth, rect.Height);
                if (UseCanvas())
                    DrawRunText(fallbackText, redrawCriteria, fontHandle, cForeColor, gapRect, strFormat);
                else
                    MeasureText(fallbackText, redrawCriteria, drawFont, cForeColor, gapRect, strFormat);

                if (isRightToLeft)
                    rect.X -= gapWidth;
                else
                    rect.X += gapWidth;
            }
        }
    }
}
