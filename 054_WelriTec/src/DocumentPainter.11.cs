internal partial class DocumentPainter : DocumentLayouter, System.IDisposable
{
    /// <summary>
    /// Maps contrast to one scale factor shared by red, green and blue, and leaves alpha at 1.
    /// Below 0.5 the scale is linear (0.25 gives 0.5). From 0.5 up to 0.99 it follows a tangent
    /// curve: 0.5 gives 1.1*tan(0)+1 = 1, and 0.75 gives 1.1*tan(pi/4)+1 = 2.1. Above 0.99 it is
    /// fixed at 500, and the tangent branch is also capped at 500.
    /// </summary>
    internal System.Drawing.Imaging.ColorMatrix BuildColorMatrix(float contrast, float brightness)
    {
        float scale;
        if (contrast < 0.5f)
        {
            scale = 2f * contrast;
        }
        else if (contrast > 0.99f)
        {
            scale = 500f;
        }
        else
        {
            scale = System.Math.Min(1.1f * (float) System.Math.Tan(System.Math.PI * (contrast - 0.5f)) + 1f, 500f);
        }

        // The brightness offset depends on the scale. With scale 2.1 and brightness 0.5 the offset
        // is 2.1*(-0.5)+0.5 = -0.55. With brightness 1 the offset is 1 for any scale.
        float offset = scale * (brightness - 1f) + brightness;
        float[][] matrix = new float[5][];
        matrix[0] = new float[] { scale, 0f, 0f, 0f, 0f };
        matrix[1] = new float[] { 0f, scale, 0f, 0f, 0f };
        matrix[2] = new float[] { 0f, 0f, scale, 0f, 0f };
        matrix[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
        // GDI+ multiplies colours as row vectors, so the fifth row is the translation row. It adds
        // the offset to red, green and blue and nothing to alpha.
        matrix[4] = new float[] { offset, offset, offset, 0f, 1f };
        return new System.Drawing.Imaging.ColorMatrix(matrix);
    }

    /// <summary>
    /// Returns the 5x5 product left × right, so result[row][col] is the sum over k of
    /// left[row][k]*right[k][col]. Both arguments need at least five rows of five entries, or
    /// indexing throws.
    /// </summary>
    private float[][] MultiplyMatrices(float[][] right, float[][] left)
    {
        var result = new float[5][];
        for (int row = 0; row < 5; row++)
        {
            result[row] = new float[5];
        }

        int size = 5;
        // Each column of right is copied into this buffer once and then reused for all five rows.
        // All five entries are overwritten for every column, so stale values never carry over.
        float[] column = new float[5];
        for (int col = 0; col < 5; col++)
        {
            for (int k = 0; k < 5; k++)
            {
                column[k] = right[k][col];
            }

            for (int row = 0; row < 5; row++)
            {
                float[] leftRow = left[row];
                float sum = 0f;
                for (int k = 0; k < size; k++)
                {
                    sum += leftRow[k] * column[k];
                }

                result[row][col] = sum;
            }
        }

        return result;
    }

    internal void DrawTextRun(string text, WelriTec.Formatting.CharacterFormat characterFormat, WelriTec.Formatting.ParagraphFormat paragraphFormat,
        System.Drawing.RectangleF bounds, float baseline, CellLayoutInfo2 layoutInfo)
    {
        // Plain runs are drawn with the ASCII character category.
        DrawTextRunCategorized(text, characterFormat, paragraphFormat, bounds, baseline, layoutInfo, WelriTec.CharacterCategory.Ascii);
    }

    internal void DrawTextRunCategorized(string text, WelriTec.Formatting.CharacterFormat characterFormat, WelriTec.Formatting.ParagraphFormat paragraphFormat,
        System.Drawing.RectangleF bounds, float baseline, CellLayoutInfo2 layoutInfo, WelriTec.CharacterCategory category)
    {
        // These early returns happen before IsListFormatted is cleared, so the flag stays set for
        // the next call.
        if (text == null)
        {
            return;
        }

        if (bounds.Height == 0f)
        {
            return;
        }

        // U+001E and the soft hyphen U+00AD are each replaced with the string from
        // ClipboardData.b, and U+0016 becomes a space, before anything is measured or drawn.
        text = text.Replace('\u001E'.ToString(), Spire.CompoundFile.Doc.ClipboardData.b("", 6));
        text = text.Replace('\u00AD'.ToString(), Spire.CompoundFile.Doc.ClipboardData.b("", 6));
        text = text.Replace('\u0016', ' ');
        // Small caps, character spacing and text scale are copied into layoutInfo, which is then
        // handed to every PaintRotatedText call below.
        layoutInfo.AutoFit = characterFormat.IsSmallCaps;
        layoutInfo.Scale = characterFormat.CharacterSpacing;
        layoutInfo.ZoomFactor = characterFormat.TextScaleEx;

        System.Drawing.Font font;
        if (IsListFormatted)
        {
            font = ResolveFontForCategory(characterFormat, category);
        }
        else
        {
            // RectangleF is a struct, so ResolveFont can change only this copy through ref. The
            // bounds used for filling and drawing stay as they were.
            System.Drawing.RectangleF fontBounds = bounds;
            font = ResolveFont(CurrentRange, characterFormat, ref fontBounds);
        }

        System.Drawing.StringFormat format = CreateStringFormat(characterFormat);
        // Inside a hyperlink field, the string format comes from the paragraph style's character
        // format instead of the run's own format.
        if (IsPartOfHyperlinkField(CurrentRange) && CurrentParagraph != null && CurrentParagraph.ParaStyle != null)
        {
            format = CreateStringFormat(CurrentParagraph.ParaStyle.CharacterFormat);
        }

        System.Drawing.Color foreColor = ResolveForeColor(characterFormat);
        float fillHeight = bounds.Height;
        float fillTop = bounds.Y;
        // The fill area is shrunk by the paragraph's top and bottom border widths so it does not
        // paint over them. For example, height 20 with a top width of 1 and a bottom width of 0.5
        // gives a fill height of 18.5, starting at Y+1.
        if (paragraphFormat != null)
        {
            fillHeight = bounds.Height - paragraphFormat.Borders.Bottom.LineWidth - paragraphFormat.Borders.Top.LineWidth;
            fillTop = bounds.Y + paragraphFormat.Borders.Top.LineWidth;
        }

        // An empty or white background colour is skipped, so nothing is filled.
        if (characterFormat.TextBackgroundColor != System.Drawing.Color.Empty &&
            characterFormat.TextBackgroundColor != System.Drawing.Color.White)
        {
            using (System.Drawing.SolidBrush backgroundBrush = CreateBrush(characterFormat.TextBackgroundColor))
            {
                Canvas.FillRectangle(backgroundBrush, bounds.X, fillTop, bounds.Width, fillHeight);
            }
        }

        // The highlight is filled after the background, so it covers it. Both fills use
        // bounds.Width as it stood before any list-label re-measuring.
        if (characterFormat.HighlightColor != System.Drawing.Color.Empty &&
            characterFormat.HighlightColor != System.Drawing.Color.White)
        {
            System.Drawing.Color highlight = characterFormat.HighlightColor;
            // Color equality compares how a colour was created as well as its ARGB values. Only
            // the named Green and Gold are therefore swapped for these explicit values.
            if (highlight == System.Drawing.Color.Green)
            {
                highlight = System.Drawing.Color.FromArgb(255, 0, 255, 0);
            }

            if (highlight == System.Drawing.Color.Gold)
            {
                highlight = System.Drawing.Color.FromArgb(255, 128, 128, 0);
            }

            // A highlight whose Name equals the string from ClipboardData.b is painted as mid
            // grey.
            if (highlight.Name == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
            {
                highlight = System.Drawing.Color.FromArgb(255, 128, 128, 128);
            }

            using (System.Drawing.SolidBrush highlightBrush = new System.Drawing.SolidBrush(highlight))
            {
                Canvas.FillRectangle(highlightBrush, bounds.X, fillTop, bounds.Width, fillHeight);
            }
        }

        if (characterFormat.AllCaps)
        {
            // ToUpper with no argument uses the current culture's casing rules.
            text = text.ToUpper();
        }

        // For list labels, the width is replaced by the measured width of the final text, after
        // any upper-casing. Small caps are measured with the styled measurement.
        if (IsListFormatted)
        {
            if (characterFormat.IsSmallCaps)
            {
                bounds.Width = MeasureStyledText(text, font, null, true).Width;
            }
            else
            {
                bounds.Width = MeasureText(text, font, null).Width;
            }
        }

        // Emboss and engrave draw a black copy offset 0.2 down-right or up-left, using
        // characterFormat.Font rather than the resolved font. Both copies are painted before the
        // main text, so the main text sits on top.
        if (characterFormat.Emboss)
        {
            PaintRotatedText(text, layoutInfo, characterFormat.Font, System.Drawing.Color.Black,
                new System.Drawing.RectangleF(bounds.X + 0.2f, bounds.Y + 0.2f, bounds.Width, bounds.Height), format);
        }

        if (characterFormat.Engrave)
        {
            PaintRotatedText(text, layoutInfo, characterFormat.Font, System.Drawing.Color.Black,
                new System.Drawing.RectangleF(bounds.X - 0.2f, bounds.Y - 0.2f, bounds.Width, bounds.Height), format);
        }

        // When IsBlankText holds, an empty string is painted in place of the text.
        if (IsBlankText(text))
        {
            PaintRotatedText("", layoutInfo, font, foreColor, bounds, format);
        }
        else
        {
            PaintRotatedText(text, layoutInfo, font, foreColor, bounds, format);
        }

        // Clearing the flag makes the next run use the normal font path unless a caller sets it
        // again.
        IsListFormatted = false;
    }

    private void ResetState()
    {
    }

    /// <summary>
    /// Moves X, and Y plus topOffset, down onto a multiple of 0.75 and widens the rectangle by the
    /// X shift. Remainders that round to 0.02 or less are left alone. Negative coordinates are
    /// never moved, because C# % keeps the sign of the dividend. Example: X 10 has remainder 0.25,
    /// so it snaps to 9.75 and the width grows by 0.25.
    /// </summary>
    private System.Drawing.RectangleF SnapToPointGrid(System.Drawing.RectangleF bounds, float width, float topOffset)
    {
        float x = bounds.X;
        float y = bounds.Y + topOffset;

        if (x % 0.75 != 0d && System.Math.Round(x % 0.75, 2) > 0.02)
        {
            float snappedX = (float) (x - System.Math.Round(x % 0.75, 2));
            if (snappedX % 0.75 < 0.03)
            {
                x = (float) System.Math.Round(x - System.Math.Round(x % 0.75, 2), 2);
            }
            else
            {
                // If the snapped value still leaves a remainder of 0.03 or more, it moves one
                // further 0.75 step down.
                x = (float) System.Math.Round(x - System.Math.Round(x % 0.75, 2) - 0.75, 2);
            }
        }

        if (y % 0.75 != 0d && System.Math.Round(y % 0.75, 2) > 0.02)
        {
            float snappedY = (float) (y - System.Math.Round(y % 0.75, 2));
            if (snappedY % 0.75 < 0.03)
            {
                y = (float) System.Math.Round(y - System.Math.Round(y % 0.75, 2), 2);
            }
            else
            {
                y = (float) System.Math.Round(y - System.Math.Round(y % 0.75, 2) - 0.75, 2);
            }
        }

        width += bounds.X - x;
        // Height is measured from the new Y down to the original bottom edge. A positive topOffset
        // that Y does not snap back past therefore reduces the height.
        float height = bounds.Height + bounds.Y - y;
        return new System.Drawing.RectangleF(x, y, width, height);
    }

    /// <summary>
    /// The object must be a ParagraphBase whose paragraph lies directly in a TableCell; any other
    /// object makes the member access throw. Example: width 100, left and right padding 5, no
    /// margins and cell spacing 1 give 100 - 3 - 3 = 94.
    /// </summary>
    private float GetCellInnerWidth(WelriTec.DocumentObject obj)
    {
        WelriTec.TableCell cell = (obj as WelriTec.Fields.ParagraphBase).OwnerParagraph.OwnerTextBody as WelriTec.TableCell;
        float spacing = 0f;
        // Zero or negative cell spacing is ignored. Positive spacing is doubled and taken off each
        // side's inset, which adds it back to the width.
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
        {
            spacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
        }

        float width = cell.LayoutWidth;
        float left = (float) (((LayoutItem) cell).GetLayoutInfo().GetPaddings().GetLeft() +
                              ((LayoutItem) cell).GetLayoutInfo().GetMargins().GetLeft() - spacing);
        float right = (float) (((LayoutItem) cell).GetLayoutInfo().GetPaddings().GetRight() +
                               ((LayoutItem) cell).GetLayoutInfo().GetMargins().GetRight() - spacing);
        width = width - left - right;
        return width;
    }

    /// <summary>
    /// Returns true only when the text equals the ClipboardData.b string, a current paragraph
    /// exists, and that paragraph has empty Text and no items.
    /// </summary>
    internal bool IsBlankText(string text)
    {
        if (!(text == Spire.CompoundFile.Doc.ClipboardData.b("", 0)))
        {
            return false;
        }

        if (CurrentParagraph == null)
        {
            return false;
        }

        if (!(CurrentParagraph.Text == ""))
        {
            return false;
        }

        return CurrentParagraph.Items.Count == 0;
    }
}
