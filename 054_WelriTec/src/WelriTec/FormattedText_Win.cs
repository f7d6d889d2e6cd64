/*
 * Draws one run of formatted text either to a GDI+ surface or to a PDF canvas, choosing the path
 * on every measure and draw call through IsPdfOutput. Prepare first normalises the text, resolves
 * colour and fonts and paints the background and highlight rectangles. It then measures the whole
 * run, with and without spaces, to work out how much width each space gets. Slack on the line is
 * pushed back into the CharsetFormatter's extra width. Finally it draws the run token by token,
 * moving rect.X after each word and gap, either left to right or backwards for right-to-left text.
 */
using System;
using System.Text;
using System.Drawing;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Rendering;
using WelriTec.Fields;

namespace WelriTec
{
    internal partial class FormattedText_Win : FormattedText, IDisposable
    {
        // Methods
        internal void Prepare(string text, CharacterFormat charFormat, ParagraphFormat parentFormat, RectangleF rect, CharsetFormatter formatter, DrawTextInfo drawInfo)
        {
            // A null run draws nothing and returns before drawInfo is touched, so the caller keeps
            // whatever small-caps, spacing and scale values it already held.
            if (text == null)
            {
                return;
            }

            // Both characters are swapped for the same marker string, so the bookmark checks
            // further down only have to look for one form.
            text = text.Replace('\u001E'.ToString(), BookmarkStart.Convert("", 1));
            text = text.Replace('\u00AD'.ToString(), BookmarkStart.Convert("", 1));

            TextFormatInfo charformat2 = ((IFormatSource)charFormat).GetBaseFormat() as TextFormatInfo;

            // These three values are copied onto drawInfo before any drawing, because every
            // DrawEmbossEngraveString call below reads them from there.
            drawInfo.SmallCaps = charformat2.IsSmallCaps();
            drawInfo.CharacterSpacing = charformat2.GetCharacterSpacing();
            drawInfo.TextScale = charformat2.GetTextScale();

            // Right-to-left runs set drawBack, which reverses how rect.X moves in the token loop.
            bool drawBack = false;
            if (drawInfo.TextDirection == DrawingTextDirection.RightToLeft)
            {
                drawBack = true;
            }
            Color color = GetForegroundColor(charFormat);

            // Inside a table cell that has a visible (non-empty, non-transparent) fore colour,
            // that colour replaces the run's own foreground colour.
            if (this.m_textRange != null && this.m_textRange.IsInCell)
            {
                TableCell cell = this.m_textRange.Owner as TableCell;
                if (cell != null && cell.CellFormat.ForeColor != Color.Empty && cell.CellFormat.ForeColor.A > 0)
                {
                    if ((cell.CellFormat.BackColor != Color.Empty && cell.CellFormat.BackColor.A > 0)
                        || (cell.CellFormat.ForeColor != Color.Empty && cell.CellFormat.ForeColor.A > 0)
                        || cell.TextureStyle != TextureStyle.TextureNone)
                    {
                        color = cell.CellFormat.ForeColor;
                    }
                }
            }

            GetBrush(color);

            // The background fill covers the whole incoming rect, not just the measured text, and
            // is painted before any glyphs so the text lands on top of it.
            if (charFormat.TextBackgroundColor != Color.Empty && charFormat.HasKey(9))
            {
                if (IsPdfOutput())
                {
                    GetPdfCanvas().FillRectangle(charFormat.TextBackgroundColor, rect);
                }
                else
                {
                    SolidBrush backBrush = GetBrush(charFormat.TextBackgroundColor);
                    GetGraphics().FillRectangle(backBrush, rect.X, rect.Y, rect.Width, rect.Height);
                }
            }

            RectangleF layout = rect;
            Font font = null;
            StringFormat stringFormat = null;
            DrawingFont pdfFont = null;

            // Only one of pdfFont or font/stringFormat gets set; the other stays null and each
            // later call passes whichever matches the output path.
            if (IsPdfOutput())
            {
                pdfFont = GetPdfFont(m_ownerItem, charFormat, ref layout);
            }
            else
            {
                font = GetFont(m_ownerItem, charFormat, ref layout);
                stringFormat = GetStringFormat(charFormat);
            }

            // Upper-casing happens before any measurement, so the widths computed below match the
            // glyphs that are actually drawn.
            if (charformat2.IsAllCaps())
            {
                text = text.ToUpper();
            }

            // At the end of a line, trailing spaces are dropped so they add neither width nor gaps
            // to this run.
            if (formatter.IsLineEnd())
            {
                text = text.TrimEnd(new char[] { ' ' });
            }

            string[] tokenInfo = text.Split(new char[] { ' ' });
            string drawText = text.Replace('\u0016', ' ');

            // The highlight width is the measured text plus the formatter's current extra width,
            // while its height is the text height rather than the height of rect.
            if (charFormat.HighlightColor != Color.Empty && charFormat.HasKey(20))
            {
                SizeF highlightSize = IsPdfOutput()
                    ? GetPdfFontSize(drawText, pdfFont, stringFormat)
                    : GetFontSize(drawText, charFormat.Font, stringFormat);
                if (charFormat.IsSmallCaps)
                {
                    highlightSize = IsPdfOutput()
                        ? GetSmallCapsSize(drawText, pdfFont, stringFormat, true)
                        : GetSmallCapsSize(drawText, charFormat.Font, stringFormat, true);
                }
                // Measured sizes are folded to absolute values so a negative width or height
                // cannot produce an inverted fill.
                highlightSize = new SizeF(Math.Abs(highlightSize.Width), Math.Abs(highlightSize.Height));
                if (charFormat.CharacterSpacing != 0f)
                {
                    highlightSize = ModifyTextSize(highlightSize, drawText.Length, charFormat.CharacterSpacing);
                }

                if (IsPdfOutput())
                {
                    GetPdfCanvas().FillRectangle(charFormat.HighlightColor, rect.X, rect.Y, highlightSize.Width + formatter.GetExtraWidth(), highlightSize.Height);
                }
                else
                {
                    using (SolidBrush highlightBrush = new SolidBrush(charFormat.HighlightColor))
                    {
                        GetGraphics().FillRectangle(highlightBrush, rect.X, rect.Y, highlightSize.Width + formatter.GetExtraWidth(), highlightSize.Height);
                    }
                }
            }

            // lastSize is the width of the whole run including its spaces; it feeds the slack
            // calculation and later becomes extentWidth.
            SizeF lastSize = IsPdfOutput()
                ? GetPdfFontSize(drawText, pdfFont, stringFormat)
                : GetFontSize(drawText, font, stringFormat);
            if (charformat2.IsSmallCaps())
            {
                lastSize = IsPdfOutput()
                    ? GetSmallCapsSize(drawText, pdfFont, stringFormat, true)
                    : GetSmallCapsSize(drawText, font, stringFormat, true);
            }
            lastSize = new SizeF(Math.Abs(lastSize.Width), Math.Abs(lastSize.Height));

            if (charformat2.GetCharacterSpacing() != 0f)
            {
                lastSize = ModifyTextSize(lastSize, text.Length, charFormat.CharacterSpacing);
            }

            RectangleF lineBounds = formatter.GetLineBounds();
            // When the line is wider than text plus extra width, the leftover is added to the
            // extra width and shared per space. For example, line width 200, text 150 and extra 10
            // give slack 40, so extra becomes 50 and, with 5 spaces, each space gets 10.
            if (lineBounds.Width >= Convert.ToSingle(lastSize.Width + formatter.GetExtraWidth()) && text != string.Empty)
            {
                RectangleF currentLine = formatter.GetLineBounds();
                float charactersSpacing = currentLine.Width - Convert.ToSingle(lastSize.Width + formatter.GetExtraWidth());

                formatter.SetExtraWidth(formatter.GetExtraWidth() + charactersSpacing);

                // A space count of zero gives zero per-space extra, which avoids dividing by zero.
                formatter.SetSpaceExtraWidth(formatter.GetSpaceCount() != 0
                    ? Convert.ToSingle(formatter.GetExtraWidth() / formatter.GetSpaceCount())
                    : 0f);
            }

            // lowerInput is the run without spaces; measuring it and subtracting that width from
            // the full width isolates the total width taken by spaces.
            string lowerInput = text.Replace(m_spaceString, string.Empty).Replace('\u0016', ' ');

            // The token count should be one more than the formatter's space count. When it is not,
            // leading and trailing characters matching IsUper are counted so that they can be
            // treated as spaces.
            if (tokenInfo.Length != formatter.GetSpaceCount() + 1)
            {
                string bookmarkStartUper = string.Empty;
                string bookmarkEndUper = string.Empty;
                int bookmarkStartNum = 0;
                int bookmarkEndNum = 0;
                bool haveBookmarkStartUper = false;
                bool haveBookmarkEndUper = false;

                if (text.StartsWith(BookmarkStart.Convert("", 1)))
                {
                    int lowerInex = 0;
                    // Each leading IsUper character adds one m_spaceString to the prefix and one
                    // to bookmarkStartNum, stopping at the first character that fails the test.
                    while (lowerInex < text.Length)
                    {
                        char lowerChars = text[lowerInex];
                        if (IsUper(lowerChars))
                        {
                            bookmarkStartUper += m_spaceString;
                            bookmarkStartNum++;
                            ++lowerInex;
                        }
                        else
                        {
                            break;
                        }
                    }
                    haveBookmarkStartUper = true;
                }

                if (text.EndsWith(BookmarkStart.Convert("", 1)))
                {
                    int upperInput = text.Length - 1;
                    // This scan walks back from the last character and stops before index 0, so a
                    // run made entirely of such characters is never counted back to its first
                    // character.
                    while (upperInput > 0)
                    {
                        if (IsUper(text[upperInput]))
                        {
                            bookmarkEndUper += m_spaceString;
                            bookmarkEndNum++;
                            --upperInput;
                        }
                        else
                        {
                            break;
                        }
                    }
                    haveBookmarkEndUper = true;
                }

                // The three branches try start-only, then both ends, then end-only reconciliation.
                // For example, 4 tokens, 1 leading marker and a space count of 2 give 4 - 1 = 3,
                // which equals 2 + 1, so the first branch runs. If none matches, lowerInput keeps
                // its earlier value.
                if (tokenInfo.Length - bookmarkStartNum == formatter.GetSpaceCount() + 1)
                {
                    lowerInput = bookmarkStartUper + text.Replace(BookmarkStart.Convert("", 1), string.Empty);
                }
                else if (tokenInfo.Length - bookmarkStartNum - bookmarkEndNum == formatter.GetSpaceCount() + 1)
                {
                    lowerInput = bookmarkStartUper + text.Replace(BookmarkStart.Convert("", 1), string.Empty) + bookmarkEndUper;
                }
                else if (tokenInfo.Length - bookmarkEndNum == formatter.GetSpaceCount() + 1)
                {
                    lowerInput = text.Replace(BookmarkStart.Convert("", 1), string.Empty) + bookmarkEndUper;
                }

                // Re-splitting with RemoveEmptyEntries drops the empty tokens that runs of spaces
                // produce, and the counted marker spaces are then glued back onto the first and
                // last tokens.
                tokenInfo = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (tokenInfo.Length > 0)
                {
                    if (haveBookmarkStartUper)
                    {
                        tokenInfo[0] = bookmarkStartUper + tokenInfo[0];
                    }
                    if (haveBookmarkEndUper)
                    {
                        tokenInfo[tokenInfo.Length - 1] = tokenInfo[tokenInfo.Length - 1] + bookmarkEndUper;
                    }
                }
            }

            float extentWidth = lastSize.Width;

            SizeF extentSize = IsPdfOutput()
                ? GetPdfFontSize(lowerInput, pdfFont, stringFormat)
                : GetFontSize(lowerInput, font, stringFormat);
            if (charFormat.IsSmallCaps)
            {
                extentSize = IsPdfOutput()
                    ? GetSmallCapsSize(lowerInput, pdfFont, stringFormat, true)
                    : GetSmallCapsSize(lowerInput, font, stringFormat, true);
            }

            if (charFormat.CharacterSpacing != 0f)
            {
                extentSize = ModifyTextSize(extentSize, lowerInput.Length, charFormat.CharacterSpacing);
            }

            float trimmedWidth = Math.Abs(extentSize.Width);

            // When the formatter recorded no spaces but the run has several tokens, the token
            // count itself is used as the space count so spaceWidth is not forced to zero.
            if (tokenInfo.Length > 1 && formatter.GetSpaceCount() == 0)
            {
                formatter.SetSpaceCount(tokenInfo.Length);
            }

            // For example, a full width of 150 and a spaceless width of 130 with 4 spaces give a
            // spaceWidth of 5.
            float spaceWidth = formatter.GetSpaceCount() != 0
                ? (extentWidth - trimmedWidth) / formatter.GetSpaceCount()
                : 0f;

            int tokenCount = tokenInfo.Length;

            for (int token = 0; token < tokenCount; token++)
            {
                // The joining character becomes a space only here, after tokenising, so it is
                // drawn as a space inside the word.
                string text1 = tokenInfo[token].Replace('\u0016', ' ');

                if (charFormat.AllCaps)
                {
                    text1 = text1.ToUpper();
                }

                SizeF tokenSize = IsPdfOutput()
                    ? GetPdfFontSize(text1, pdfFont, stringFormat)
                    : GetFontSize(text1, font, stringFormat);
                if (charFormat.IsSmallCaps)
                {
                    tokenSize = IsPdfOutput()
                        ? GetSmallCapsSize(text1, pdfFont, stringFormat, true)
                        : GetSmallCapsSize(text1, font, stringFormat, true);
                }

                // Character-spacing correction is skipped for one-character tokens, unlike the
                // whole-run measurements above.
                if (charFormat.CharacterSpacing != 0f && text1.Length > 1)
                {
                    tokenSize = ModifyTextSize(tokenSize, text1.Length, charFormat.CharacterSpacing);
                }

                float tokenWidth = tokenSize.Width;

                // For right-to-left runs the pen moves right by the token width before drawing.
                if (drawBack)
                {
                    rect.X = rect.X + tokenWidth;
                }

                // On left-to-right multi-token runs, the last token is pushed right so its right
                // edge meets the line bounds. For example, with Right 300, X 250 and width 30, the
                // offset is 20 and X becomes 270.
                if (token == tokenInfo.Length - 1 && !drawBack && tokenInfo.Length > 1
                    && rect.X + tokenWidth < formatter.GetLineBounds().Right)
                {
                    RectangleF currentLine = formatter.GetLineBounds();
                    float offset = currentLine.Right - (rect.X + tokenWidth);
                    rect.X += offset;
                }

                // Tokens that IsSpecialToken accepts are drawn into the full rect instead of a
                // token-sized box.
                if (IsSpecialToken(text1))
                {
                    // Emboss draws a gray copy 0.2 down and right, engrave draws one 0.2 up and
                    // left, and the real colour is drawn last so it sits on top of the gray copy.
                    if (charFormat.Emboss)
                    {
                        RectangleF bounds = new RectangleF(rect.X + 0.2f, rect.Y + 0.2f, rect.Width, rect.Height);
                        if (IsPdfOutput())
                            DrawEmbossEngraveString(text1, drawInfo, pdfFont, Color.Gray, bounds, stringFormat);
                        else
                            DrawEmbossEngraveString(text1, drawInfo, font, Color.Gray, bounds, stringFormat);
                    }

                    if (charFormat.Engrave)
                    {
                        RectangleF bounds = new RectangleF(rect.X - 0.2f, rect.Y - 0.2f, rect.Width, rect.Height);
                        if (IsPdfOutput())
                            DrawEmbossEngraveString(text1, drawInfo, pdfFont, Color.Gray, bounds, stringFormat);
                        else
                            DrawEmbossEngraveString(text1, drawInfo, font, Color.Gray, bounds, stringFormat);
                    }

                    if (IsPdfOutput())
                        DrawEmbossEngraveString(text1, drawInfo, pdfFont, color, rect, stringFormat);
                    else
                        DrawEmbossEngraveString(text1, drawInfo, font, color, rect, stringFormat);
                }
                else
                {
                    float chHeight = rect.Height;

                    // In an unclipped table cell the height is made unbounded so tall glyphs are
                    // not cut off vertically.
                    if (IsInCell() && !IsClipped())
                    {
                        chHeight = float.MaxValue;
                    }

                    RectangleF tokBounds = new RectangleF(rect.X, rect.Y, tokenWidth, chHeight);

                    if (charFormat.Emboss)
                    {
                        RectangleF bounds = new RectangleF(tokBounds.X + 0.2f, tokBounds.Y + 0.2f, tokBounds.Width, tokBounds.Height);
                        if (IsPdfOutput())
                            DrawEmbossEngraveString(text1, drawInfo, pdfFont, Color.Gray, bounds, stringFormat);
                        else
                            DrawEmbossEngraveString(text1, drawInfo, font, Color.Gray, bounds, stringFormat);
                    }

                    if (charFormat.Engrave)
                    {
                        RectangleF bounds = new RectangleF(tokBounds.X - 0.2f, tokBounds.Y - 0.2f, tokBounds.Width, tokBounds.Height);
                        if (IsPdfOutput())
                            DrawEmbossEngraveString(text1, drawInfo, pdfFont, Color.Gray, bounds, stringFormat);
                        else
                            DrawEmbossEngraveString(text1, drawInfo, font, Color.Gray, bounds, stringFormat);
                    }

                    if (IsPdfOutput())
                        DrawEmbossEngraveString(text1, drawInfo, pdfFont, color, tokBounds, stringFormat);
                    else
                        DrawEmbossEngraveString(text1, drawInfo, font, color, tokBounds, stringFormat);
                }

                // Justified lines move past the token and one spaceWidth and skip the rest of the
                // loop body, so no gap glyphs or underline segments are drawn for them.
                if (formatter.IsJustified())
                {
                    if (drawBack)
                    {
                        rect.X = rect.X + tokenWidth - spaceWidth;
                    }
                    else
                    {
                        rect.X = rect.X + tokenWidth + spaceWidth;
                    }
                    continue;
                }

                if (!drawBack)
                {
                    rect.X = rect.X + tokenWidth;
                }

                // Underline is read from whichever font was created for this output path; with
                // neither font present it counts as off.
                bool underline;
                if (pdfFont != null)
                {
                    underline = (pdfFont.GetStyle() & FontStyle.Underline) == FontStyle.Underline;
                }
                else
                {
                    underline = font != null ? font.Underline : false;
                }

                if (underline)
                {
                    // Underlined gaps come only between tokens and are drawn as spaces in pieces
                    // of spaceWidth so the underline runs on across the gap. For example,
                    // spaceWidth 4 and extra 6 give a gap of 10, remainder 2 and 3 pieces of
                    // widths 4, 4 and 2.
                    if (token < tokenCount - 1)
                    {
                        float segmentWidth = spaceWidth;
                        float gapWidth = spaceWidth + formatter.GetSpaceExtraWidth();
                        float remainder = gapWidth % spaceWidth;
                        int segments = (int)(gapWidth / spaceWidth);
                        segments = remainder > 0f ? segments + 1 : segments;

                        for (int segment = 0; segment < segments; segment++)
                        {
                            if (segment + 1 == segments && remainder > 0f)
                            {
                                segmentWidth = remainder;
                            }

                            RectangleF segmentBounds = new RectangleF(rect.X, rect.Y, segmentWidth, rect.Height);

                            if (IsPdfOutput())
                                DrawEmbossEngraveString(m_spaceString, drawInfo, pdfFont, color, segmentBounds, stringFormat);
                            else
                                DrawEmbossEngraveString(m_spaceString, drawInfo, font, color, segmentBounds, stringFormat);

                            if (drawBack)
                            {
                                rect.X -= segmentWidth;
                            }
                            else
                            {
                                rect.X += segmentWidth;
                            }
                        }
                    }
                }
                else
                {
                    // Without underline one space glyph fills the whole gap, and unlike the
                    // underlined case it is also drawn after the last token.
                    float gapWidth = spaceWidth + formatter.GetSpaceExtraWidth();
                    RectangleF gapBounds = new RectangleF(rect.X, rect.Y, gapWidth, rect.Height);

                    if (IsPdfOutput())
                        DrawEmbossEngraveString(m_spaceString, drawInfo, pdfFont, color, gapBounds, stringFormat);
                    else
                        DrawEmbossEngraveString(m_spaceString, drawInfo, font, color, gapBounds, stringFormat);

                    if (drawBack)
                    {
                        rect.X -= gapWidth;
                    }
                    else
                    {
                        rect.X += gapWidth;
                    }
                }
            }
        }
    }
}
