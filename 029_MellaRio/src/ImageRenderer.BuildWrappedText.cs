/*
 * Lays out one row of cells for image rendering. It builds a layout per column, lets left-aligned
 * text spill into empty neighbours, joins center-across runs, and extends right-aligned merged
 * text to the left. Each cell's first segment then gets its formatted text, or a placeholder that
 * fills the width when the value does not fit. Helpers use ColorConverter2 measurements to size
 * placeholders, fit numbers to a column and split text at a pixel width. AutoFit exports pictures
 * and shapes under a lock on SharedEmptyList.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ImageRenderer : CanvasTarget
{
    /// <summary>
    /// Repeats the sample string from RecordTableEnumerator.b as often as it fits in width minus a
    /// 2-pixel margin. A null font gives an empty string.
    /// </summary>
    private static string BuildWrappedText(int width, FontInfo2 font)
    {
        string text = "";
        if (font == null)
        {
            return text;
        }
        // The measured width of the sample is divided by 10 and truncated to one unit. For
        // example, a measurement of 70 gives 7, so a width of 72 yields (72-2)/7 = 10 repetitions.
        int charWidth = (int)(ColorConverter2.MeasureTextWidth(RecordTableEnumerator.b("", 15), font, 1d) / 10d);
        int count = (width - 2) / charWidth;
        for (int i = 0; i < count; i++)
        {
            text += RecordTableEnumerator.b("", 15);
        }
        return text;
    }

    /// <summary>
    /// Fits a number into a column width. The digit budget comes from the font and is capped at 11
    /// for non-negative values and 12 for negative ones. A null font falls back to the plain
    /// ToString form.
    /// </summary>
    private static string FormatNumberToFit(int width, double value, FontInfo2 font)
    {
        if (font == null)
        {
            return value.ToString();
        }
        // Here the sample's measured width is divided by 6. A measurement of 42 gives 7, so a
        // width of 100 allows (100-2)/7 = 14 digits before the cap reduces it to 11.
        int charWidth = (int)(ColorConverter2.MeasureTextWidth(RecordTableEnumerator.b("", 5), font, 1d) / 6d);
        int digits = (width - 2) / charWidth;
        if (value >= 0d)
        {
            digits = Math.Min(digits, 11);
        }
        else
        {
            digits = Math.Min(digits, 12);
        }
        // This check comes before the zero-budget check, so a column no wider than one unit gets
        // empty text. A slightly wider one, such as width 8 with unit 7, has a budget of 0 and
        // takes the next branch.
        if (width <= charWidth)
        {
            return "";
        }
        if (digits < 1)
        {
            return RecordTableEnumerator.b("", 5);
        }
        if (value == 0d)
        {
            return RecordTableEnumerator.b("", 5);
        }
        string text;
        // Above 1e11 in magnitude only the digit-count form is used. Otherwise both forms are
        // parsed back with invariant culture, and the one whose magnitude is strictly closer to
        // the value wins. Ties go to the precision form.
        if (Math.Abs(value) > 1e+11)
        {
            text = ValueConverter2.FormatDoubleToDigits(value, digits);
        }
        else
        {
            string rounded = ValueConverter2.FormatDoubleToDigits(value, digits);
            string precise = ValueConverter2.FormatDoubleWithPrecision(value, digits);
            double roundedValue = double.Parse(rounded, NumberFormatInfo.InvariantInfo);
            double preciseValue = double.Parse(precise, NumberFormatInfo.InvariantInfo);
            if (Math.Abs(Math.Abs(roundedValue) - Math.Abs(value)) < Math.Abs(Math.Abs(preciseValue) - Math.Abs(value)))
            {
                text = rounded;
            }
            else
            {
                text = precise;
            }
        }
        // IndexOf returns -1 when there is no 'E', and that case also takes the truncation path.
        // Only text with 'E' after its first character is padded.
        if (text.IndexOf('E') <= 0)
        {
            return ValueConverter2.TruncateNumericText(digits, text, charWidth, '#');
        }
        return ValueConverter2.PadNumericText(digits, text, charWidth, '#');
    }

    /// <summary>
    /// Walks columns firstColumn to lastColumn of one row and returns their layouts in column
    /// order. A zero-width column is skipped unless FindRegionKey finds a region for it.
    /// </summary>
    private ArrayList CollectAutoFitCells(int row, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        ArrayList cells = new ArrayList();
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            if (allocator.GetColumnWidth2(column) == 0 && FindRegionKey(row, column) < 0L)
            {
                continue;
            }
            CellRange4 cell = BuildCellLayout(row, column, firstRow, firstColumn, lastRow, lastColumn);
            // A selected cell moves column to its context's EndCol, so the loop's increment
            // resumes after it. The cell is never added to the list.
            if (cell.IsSelected())
            {
                column = cell.Context().EndCol;
                continue;
            }
            cells.Add(cell);
            if (cell.Format() == ItemKind.Left && column <= lastColumn && cell.Parent().Alignment() != ItemKind.Centered)
            {
                // Converts the position from 96-per-inch pixels to 72-per-inch points, so 128
                // becomes 96.
                float position = cell.Position() / 96f * 72f;
                CellRange4 next = BuildCellLayout(row, column + 1, firstRow, firstColumn, lastRow, lastColumn);
                CellRange4 previous = cell;
                if (!cell.Parent().IsShrunk() && cell.Colors() == ValueKind8.String && !cell.Parent().IsUnderlined())
                {
                    // TryAdvanceCell moves column forward by ref until it returns true, bounded by
                    // EndColumn. The outer loop therefore continues after the last absorbed
                    // column.
                    while (!TryAdvanceCell(cell, previous, next, ref position, ref column, cells) && column < EndColumn)
                    {
                        next = BuildCellLayout(row, column + 1, firstRow, firstColumn, lastRow, lastColumn);
                    }
                }
            }
            else if (cell.Format() == ItemKind.CenterAcross)
            {
                // A dirty center-across cell absorbs each following column whose format is
                // Continuous and that is not merged. Step grows by one for each absorbed column,
                // and the borders between them are cleared.
                if (cell.IsDirty())
                {
                    CellRange4 last = cell;
                    while (column <= lastColumn)
                    {
                        column++;
                        CellRange4 next = BuildCellLayout(row, column, firstRow, firstColumn, lastRow, lastColumn);
                        if (next.IsMerged() || next.Parent() == null || next.Parent().VerticalAlignment() != ItemKind.Continuous)
                        {
                            // Steps back so the outer loop's increment visits the column that
                            // ended the run.
                            column--;
                            break;
                        }
                        cell.Step(cell.Step() + 1);
                        last.RightBorder(null);
                        next.LeftBorder(null);
                        last = next;
                    }
                }
            }
            else if (cell.Format() == ItemKind.Right && cell.IsMerged() && !cell.IsCollapsed() && !cell.Parent().IsShrunk() && cell.Colors() == ValueKind8.String && !cell.Parent().IsUnderlined())
            {
                ApplyAutoFit(cells, cell);
            }

            if (cell.Children() == null || cell.Children().Count == 0)
            {
                continue;
            }
            Segment2 segment = (Segment2)cell.Children()[0];
            if (cell.Shape() == null)
            {
                continue;
            }
            // The indent spacing is scaled by 1.3333, the ratio of 96 to 72, and subtracted from
            // the visible width.
            int available = cell.CountVisibleColumns(allocator) - (int)(ColorConverter2.GetIndentSpacing(cell.Parent().Indent(), Format.Rules(), 1d) * 1.3333);
            ((AxisScale)parseSettings.Parent).Scale = available - 2;
            ((AxisScale)parseSettings.Parent).CurrentIndex = cell.Shape().CurrentIndex();
            switch (cell.Colors())
            {
                case ValueKind8.General:
                case ValueKind8.DateTime:
                case ValueKind8.Formula:
                    // A formula with a zero value gets empty text unless the cell is visible.
                    // General and DateTime cells are always formatted.
                    if (cell.Colors() != ValueKind8.Formula || Math.Abs(cell.Shape().ToDouble()) != 0d || cell.IsVisible())
                    {
                        StyledText styled = cell.Shape().FormatWith(parseSettings, cell.Parent());
                        // Formatted text is kept only if it is not dirty. For DateTime cells it
                        // also needs a count of at least 5 or a format code different from the one
                        // compared here. Otherwise a 90-degree rotation shows the raw value, and
                        // anything else gets the width-filling placeholder.
                        if (!styled.IsDirty() && (cell.Colors() != ValueKind8.DateTime || parseSettings.Parent.GetCount(null, false) >= 5 || cell.Shape().NumberFormatCode() != RecordTableEnumerator.b("", 11)))
                        {
                            segment.Text = styled.Text();
                        }
                        else
                        {
                            CellFormat7 format = cell.Parent();
                            if (format != null && format.Rotation2() == 90)
                            {
                                segment.Text = cell.Shape().FormatValue();
                            }
                            else
                            {
                                segment.Text = BuildWrappedText(available, segment.Token);
                            }
                        }
                    }
                    else
                    {
                        segment.Text = "";
                    }
                    break;
                case ValueKind8.Number:
                    // Number cells follow the same zero-value rule. A dirty format result is
                    // replaced by the placeholder.
                    if (Math.Abs(cell.Shape().ToDouble()) != 0d || cell.IsVisible())
                    {
                        StyledText plain = cell.Shape().Format(parseSettings);
                        if (plain.IsDirty())
                        {
                            segment.Text = BuildWrappedText(available, segment.Token);
                        }
                        else
                        {
                            segment.Text = plain.Text();
                        }
                    }
                    else
                    {
                        segment.Text = "";
                    }
                    break;
            }
        }
        return cells;
    }

    /// <summary>
    /// Returns true to stop spilling, or false after absorbing the next column into the cell.
    /// Borders between the two are cleared, and Step grows only if that column is visible.
    /// </summary>
    internal bool TryAdvanceCell(CellRange4 cell, CellRange4 previous, CellRange4 next, ref float position, ref int column, ArrayList cells)
    {
        if (allocator.GetColumnWidth2(next.Column()) != 0)
        {
            // A visible neighbour that is merged, collapsed, or not blank with children blocks the
            // spill.
            if (next.IsMerged() || next.IsCollapsed())
            {
                return true;
            }
            if (next.Colors() != ValueKind8.Blank && next.Children() != null)
            {
                return true;
            }
        }
        double covered = cell.TotalHeight(allocator);
        // The negated comparison also stops the spill when position is NaN.
        if (!(position >= covered))
        {
            return true;
        }
        // The spill is allowed when both formats share a BackColor or both are null. Otherwise
        // position must exceed the covered size by at least 1.
        bool canSpill = false;
        if (cell.Parent() != null && next.Parent() != null && cell.Parent().BackColor() == next.Parent().BackColor())
        {
            canSpill = true;
        }
        else if (cell.Parent() == null && next.Parent() == null)
        {
            canSpill = true;
        }
        else if (position >= covered + 1d)
        {
            canSpill = true;
        }
        if (!canSpill)
        {
            return true;
        }
        next.LeftBorder(null);
        previous.RightBorder(null);
        if (allocator.GetColumnWidth2(next.Column()) != 0)
        {
            cell.Step(cell.Step() + 1);
        }
        column = column + 1;
        return false;
    }

    /// <summary>
    /// Estimates the cut from the average character width, then corrects it once using a
    /// measurement of the head. For text of 20 characters and 200 pixels with maxWidth 120, the cut
    /// is 12. If the head measures 130, the correction is -1 and the cut becomes 11, leaving a
    /// 9-character tail.
    /// </summary>
    internal void SplitTextToWidth(int maxWidth, string text, int textWidth, FontInfo2 font, out string head, out string tail, out int tailWidth)
    {
        head = text;
        tail = null;
        tailWidth = 0;
        // A width within 2 pixels of maxWidth keeps the whole text, with a null tail and a tail
        // width of 0.
        if (Math.Abs(textWidth - maxWidth) <= 2)
        {
            return;
        }
        double charWidth = (double)textWidth / (double)text.Length;
        int length = (int)(maxWidth / charWidth);
        // A cut past the end, or a negative one, also keeps the whole text.
        if (text.Length < length || length < 0)
        {
            return;
        }
        head = text.Substring(0, length);
        int headWidth = ColorConverter2.MeasureRotatedText(head, font, 1d, 0);
        if (Math.Abs(headWidth - maxWidth) > 2)
        {
            double correction = (maxWidth - headWidth) / charWidth;
            if (Math.Abs(correction) > 0.5 && (int)(length + correction) != length)
            {
                // A correction that would cut at or below half the estimate re-estimates from the
                // head's own average width instead.
                if (length + correction <= length / 2f)
                {
                    charWidth = (double)headWidth / (double)head.Length;
                    length = (int)(maxWidth / charWidth);
                }
                else
                {
                    length = (int)(length + correction);
                    if (length > text.Length)
                    {
                        head = text;
                        return;
                    }
                }
                head = text.Substring(0, length);
            }
        }
        if (length < text.Length)
        {
            tail = text.Substring(length, text.Length - length);
            tailWidth = ColorConverter2.MeasureRotatedText(tail, font, 1d, 0);
        }
    }

    /// <summary>
    /// Extends a right-aligned cell leftward over empty earlier cells until its overflow past the
    /// visible width is covered. Fill and Justify alignments are left unchanged.
    /// </summary>
    private void ApplyAutoFit(ArrayList cells, CellRange4 cell)
    {
        CellRange4 current = cell;
        if (cells.Count == 0)
        {
            return;
        }
        if (cell.Shape() != null && (cell.Shape().GetRecord2().VerticalAlignment() == ItemKind.Fill || cell.Shape().GetRecord2().VerticalAlignment() == ItemKind.Justify))
        {
            return;
        }
        int overflow = cell.Position() - cell.CountVisibleColumns(allocator);
        if (overflow <= 0)
        {
            return;
        }
        int span = 1;
        // Starts at Count-2 because the cell itself was the last one added, and stops at any cell
        // with children or a region.
        for (int index = cells.Count - 2; index >= 0 && overflow > 0; index--)
        {
            CellRange4 previous = (CellRange4)cells[index];
            if (previous != null && (previous.Children() != null || FindRegionKey(cell.Row2(), previous.Column()) >= 0L))
            {
                break;
            }
            overflow -= allocator.GetColumnWidth2(previous.Column());
            cell.direction = -1;
            span++;
            previous.RightBorder(null);
            current.LeftBorder(null);
            current = previous;
        }
        // Step counts the cell plus each absorbed column. With overflow 30 and two earlier columns
        // of width 20, overflow drops to 10 and then -10, so span ends at 3.
        cell.Step(span);
    }

    private void RenderCell2(CellRange4 cell)
    {
        // LayoutOptions must be set before RenderCell. Segments is cleared after records and cells
        // are built.
        Margins.LayoutOptions = Canvas;
        RenderCell(cell);
        Margins.CurrentCell = cell;
        Margins.RenderRecords();
        Margins.BuildCells();
        if (cell.IsMerged() && cell.Children() != null)
        {
            Margins.Cells = cell.Children();
            Margins.CurrentCell = cell;
            Margins.Refresh();
        }
        Margins.Segments = null;
    }

    private void AutoFit(CellLayout layout, bool flag)
    {
        // The lock serializes exports. Picture, chart and OLE layouts report any failure as
        // Unspecified, and all other shapes report it as ExportFailed.
        lock (SharedEmptyList)
        {
            ShapeKind kind = layout.Kind();
            if (kind == ShapeKind.Picture || kind == ShapeKind.Chart || kind == ShapeKind.OleObject)
            {
                try
                {
                    ApplyPicture(layout, flag);
                }
                catch (Exception)
                {
                    throw new CriteriaException(StatusCode.Unspecified, RecordTableEnumerator.b("", 16));
                }
            }
            else
            {
                try
                {
                    ExportShapeImage(layout, flag);
                }
                catch (Exception)
                {
                    throw new CriteriaException(StatusCode.ExportFailed, RecordTableEnumerator.b("", 16));
                }
            }
        }
    }
}
