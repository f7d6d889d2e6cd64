/*
 * Builds the display text and column spans for the cells of one row before they are drawn.
 * LayoutCells walks the columns, lets left-aligned text run on through TryFitCell, joins
 * centre-continuous neighbours and hands right-aligned strings to WriteCellLines, which widens
 * them leftwards. It then fills each cell's first segment, falling back to a repeated fill from
 * BuildRepeatedText when the formatted value does not fit. SplitTextToWidth and FormatNumberText
 * size text to a pixel width, and RenderLocked serializes block export under the ayot lock.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecordWriter4 : CanvasTarget
{
    private static string BuildRepeatedText(int width, FontFormat font)
    {
      StringBuilder stringBuilder = new StringBuilder();
      if (font == null)
        return stringBuilder.ToString();
      // The per-character width is the measured string divided by ten, and the count leaves a
      // two-pixel margin; e.g. width 52 with charWidth 5 gives 10 repetitions.
      int charWidth = (int) ((double) LayoutHelper.zoz(RecordTableEnumerator.b("", 2), font, 1.0) / 10.0);
      int count = (width - 2) / charWidth;
      for (int index = 0; index < count; ++index)
        stringBuilder.Append(RecordTableEnumerator.b("", 2));
      return stringBuilder.ToString();
    }

    private static string FormatNumberText(int width, double value, FontFormat font)
    {
      string text = string.Empty;
      if (font == null)
        return value.ToString();
      // Available digits come from the width less two pixels; e.g. width 62 with charWidth 6 gives
      // 10. The cap is 11, or 12 for negative values, so one extra character is allowed when the
      // value is negative.
      int charWidth = (int) ((double) LayoutHelper.zoz(RecordTableEnumerator.b("", 8), font, 1.0) / 6.0);
      int digits = (width - 2) / charWidth;
      if (value >= 0.0)
        digits = Math.Min(digits, 11);
      else
        digits = Math.Min(digits, 12);
      if (width <= charWidth)
        return "";
      if (digits < 1)
        return RecordTableEnumerator.b("", 8);
      if (value == 0.0)
        return RecordTableEnumerator.b("", 8);
      // Beyond 1e11 only ardn is used. Otherwise both candidate strings are parsed back, and the
      // one whose magnitude is closer to the value wins. A tie goes to the ardm result.
      if (Math.Abs(value) > 100000000000.0)
      {
        text = NumberFormatter3.ardn(value, digits);
      }
      else
      {
        string first = NumberFormatter3.ardn(value, digits);
        string second = NumberFormatter3.ardm(value, digits);
        double firstValue = double.Parse(first, NumberFormatInfo.InvariantInfo);
        double secondValue = double.Parse(second, NumberFormatInfo.InvariantInfo);
        if (Math.Abs(Math.Abs(firstValue) - Math.Abs(value)) < Math.Abs(Math.Abs(secondValue) - Math.Abs(value)))
          text = first;
        else
          text = second;
      }
      // A text with an 'E' after its first character is passed to the ardm overload and any other
      // text to ardn, each with '#' as the fill character.
      if (text.IndexOf('E') > 0)
        return NumberFormatter3.ardm(digits, text, charWidth, '#');
      return NumberFormatter3.ardn(digits, text, charWidth, '#');
    }

    private ArrayList LayoutCells(
      int row,
      int firstRow,
      int firstColumn,
      int lastRow,
      int lastColumn)
    {
      ArrayList cells = new ArrayList();
      for (int column = firstColumn; column <= lastColumn; ++column)
      {
        // Zero-width columns are skipped only when ayqw finds nothing stored at that position.
        if (metrics.GetColumnWidthPixels(column) == 0 && this.ayqw(row, column) < 0L)
          continue;
        CellRange6 cell = this.ayqw(row, column, firstRow, firstColumn, lastRow, lastColumn);
        if (cell.IsDirty())
        {
          // A dirty cell moves the loop to the column held in its cache. The for-increment then
          // resumes one past it.
          column = cell.Cache().akva;
          continue;
        }
        cells.Add((object) cell);
        if (cell.StartLine() == Alignment7.Left && column <= lastColumn && cell.Parent().Kind() != Alignment7.Fill)
        {
          // Level() is scaled by 72/96, so 96 becomes 72, to form the budget that TryFitCell
          // compares with the cell's measured height.
          float remaining = cell.Level() / 96f * 72f;
          CellRange6 next = this.ayqw(row, column + 1, firstRow, firstColumn, lastRow, lastColumn);
          CellRange6 previous = cell;
          if (!cell.Parent().HasShadow() && cell.Margin() == CellType2.String && !cell.Parent().IsLinked())
          {
            // TryFitCell returns false when it has absorbed the next column and advanced column.
            // The loop then fetches the following neighbour until a stop or MaxColumn.
            while (!this.TryFitCell(cell, previous, next, ref remaining, ref column, cells) && column < MaxColumn)
              next = this.ayqw(row, column + 1, firstRow, firstColumn, lastRow, lastColumn);
          }
        }
        else if (cell.StartLine() == Alignment7.Center)
        {
          if (cell.IsLocked())
          {
            CellRange6 last = cell;
            while (column <= lastColumn)
            {
              ++column;
              CellRange6 next = this.ayqw(row, column, firstRow, firstColumn, lastRow, lastColumn);
              if (next.IsContentTruncated() || next.Parent() == null || next.Parent().Category() != Alignment7.CenterContinuous)
              {
                // The increment is undone so the outer for-loop lays out the cell that ended the
                // run.
                --column;
                break;
              }
              // Each absorbed centre-continuous neighbour widens the span by one, and the border
              // between the pair is cleared.
              cell.ColumnCount(cell.ColumnCount() + 1);
              last.Bottom((ShapeBorderEdge) null);
              next.Top((ShapeBorderEdge) null);
              last = next;
            }
          }
        }
        else if (cell.StartLine() == Alignment7.Right && cell.IsContentTruncated() && !cell.IsHidden() && !cell.Parent().HasShadow() && cell.Margin() == CellType2.String && !cell.Parent().IsLinked())
        {
          WriteCellLines(cells, cell);
        }
        if (cell.Children() == null || cell.Children().Count == 0)
          continue;
        SplitSegment segment = (SplitSegment) cell.Children()[0];
        if (cell.Content() == null)
          continue;
        // The usable width is the measured cell width minus the measured Transparency value scaled
        // by 1.3333. SetScale receives that width less two.
        int width = cell.MeasureWidth(metrics) - (int) ((double) LayoutHelper.zoz(cell.Parent().Transparency(), ayph.ChildShapes(), 1.0) * 1.3333);
        ((SeriesCalculator) formatContext.alww()).SetScale((double) (width - 2));
        ((SeriesCalculator) formatContext.alww()).SetCurrentIndex(cell.Content().ComputeIndex());
        CellType2 type = cell.Margin();
        switch (type)
        {
          case CellType2.Boolean:
          case CellType2.Formula:
          case CellType2.DateTime:
            // A zero date in a cell that is not visible is shown as empty text.
            if (cell.Margin() == CellType2.DateTime && Math.Abs(cell.Content().ConvertToDouble()) == 0.0 && !cell.IsVisible())
            {
              segment.Text = "";
              break;
            }
            MarkedTextBuffer text = cell.Content().BuildReader(formatContext, cell.Parent());
            // Formatted text that IsStarted is replaced, as is a formula result under the listed
            // conditions. A shape at 90 degrees takes the converted cell text, and any other shape
            // gets the repeated fill.
            if (text.IsStarted() || (cell.Margin() == CellType2.Formula && formatContext.alww().__n5feceb66ffc86f38d952786c(null, false) < 5 && cell.Content().sci() == RecordTableEnumerator.b("", 0)))
            {
              SheetShape shape = cell.Parent();
              if (shape != null && shape.Angle() == 90)
                segment.Text = cell.Content().ConvertCellText();
              else
                segment.Text = BuildRepeatedText(width, segment.Owner);
            }
            else
            {
              segment.Text = text.Text();
            }
            break;
          case CellType2.Number:
            if (Math.Abs(cell.Content().ConvertToDouble()) == 0.0 && !cell.IsVisible())
            {
              segment.Text = "";
              break;
            }
            MarkedTextBuffer buffer = cell.Content().BuildReader(formatContext);
            if (buffer.IsStarted())
              segment.Text = BuildRepeatedText(width, segment.Owner);
            else
              segment.Text = buffer.Text();
            break;
        }
      }
      return cells;
    }

    internal bool TryFitCell(
      CellRange6 cell,
      CellRange6 previous,
      CellRange6 next,
      ref float remaining,
      ref int column,
      ArrayList cells)
    {
      // Returning true stops the run. A visible next column stops it if that cell is truncated,
      // hidden, or non-blank with children, while a zero-width column never stops it here.
      if (metrics.GetColumnWidthPixels(next.Column()) != 0)
      {
        if (next.IsContentTruncated() || next.IsHidden())
          return true;
        if (next.Margin() != CellType2.Blank && next.Children() != null)
          return true;
      }
      double required = cell.MeasureHeight(metrics);
      if (!((double) remaining >= required))
        return true;
      bool fits = false;
      // The text may run on when both parents share a background colour or both are null. Failing
      // those, it needs at least one unit of budget beyond the required height.
      if (cell.Parent() != null && next.Parent() != null && cell.Parent().BackgroundColor() == next.Parent().BackgroundColor())
        fits = true;
      else if (cell.Parent() == null && next.Parent() == null)
        fits = true;
      else if ((double) remaining >= required + 1.0)
        fits = true;
      if (!fits)
        return true;
      next.Top((ShapeBorderEdge) null);
      previous.Bottom((ShapeBorderEdge) null);
      // Only a visible column adds to the span, but column always advances so the caller moves
      // past zero-width ones too.
      if (metrics.GetColumnWidthPixels(next.Column()) != 0)
        cell.ColumnCount(cell.ColumnCount() + 1);
      column = column + 1;
      return false;
    }

    internal void SplitTextToWidth(
      int width,
      string text,
      int textWidth,
      FontFormat font,
      out string head,
      out string tail,
      out int tailWidth)
    {
      head = text;
      tail = (string) null;
      tailWidth = 0;
      // Text within two pixels of the target is left whole with no tail.
      if (Math.Abs(textWidth - width) <= 2)
        return;
      // The cut point is estimated from the average character width. With width 100 and a
      // 20-character text measuring 200, charWidth is 10 and length is 10.
      double charWidth = (double) textWidth / (double) text.Length;
      int length = (int) ((double) width / charWidth);
      if (text.Length < length || length < 0)
        return;
      head = text.Substring(0, length);
      int headWidth = LayoutHelper.zoz(head, font, 1.0, 0);
      if (Math.Abs(headWidth - width) > 2)
      {
        // When the real head width misses by more than two pixels, length is corrected by the miss
        // over charWidth. E.g. a head measuring 80 gives +2, so length becomes 12.
        double correction = (double) (width - headWidth) / charWidth;
        if (Math.Abs(correction) > 0.5 && (int) ((double) length + correction) != length)
        {
          // A correction that would halve the length or worse is replaced by a new average taken
          // from the measured head.
          if ((double) length + correction <= (double) ((float) length / 2f))
          {
            charWidth = (double) headWidth / (double) head.Length;
            length = (int) ((double) width / charWidth);
          }
          else
          {
            length = (int) ((double) length + correction);
            if (length > text.Length)
            {
              head = text;
              return;
            }
          }
          head = text.Substring(0, length);
        }
      }
      // The tail is the remaining text, measured with the same font.
      if (length < text.Length)
      {
        tail = text.Substring(length, text.Length - length);
        tailWidth = LayoutHelper.zoz(tail, font, 1.0, 0);
      }
    }

    private void WriteCellLines(ArrayList cells, CellRange6 cell)
    {
      CellRange6 current = cell;
      if (cells.Count == 0)
        return;
      // Number and date contents do not spread leftwards.
      if (cell.Content() != null && (cell.Content().sbz() == CellKind6.Number || cell.Content().sbz() == CellKind6.DateTime))
        return;
      // space is the excess of Level() over the measured width. Each absorbed column to the left
      // subtracts its pixel width until the excess is used up.
      int space = cell.Level() - cell.MeasureWidth(metrics);
      if (space <= 0)
        return;
      int count = 1;
      // The search starts at Count - 2 because the last entry is the cell that was just added.
      for (int index = cells.Count - 2; index >= 0 && space > 0; --index)
      {
        CellRange6 previous = (CellRange6) cells[index];
        // A neighbour with children or stored content blocks the spread.
        if (previous != null && (previous.Children() != null || this.ayqw(cell.Row(), previous.Column()) >= 0L))
          break;
        space -= metrics.GetColumnWidthPixels(previous.Column());
        cell.aspo = -1;
        ++count;
        previous.Bottom((ShapeBorderEdge) null);
        current.Top((ShapeBorderEdge) null);
        current = previous;
      }
      cell.ColumnCount(count);
    }

    private void PrepareCellOutput(CellRange6 cell)
    {
      // The Bounds fields are set before avxm and avxe run. Children are attached only for
      // truncated cells, and avvk is cleared afterwards.
      Bounds.avvp = Markers;
      this.ayqw(cell);
      Bounds.avwi = cell;
      Bounds.avxm();
      Bounds.avxe();
      if (cell.IsContentTruncated() && cell.Children() != null)
      {
        Bounds.avwj = cell.Children();
        Bounds.avwi = cell;
        Bounds.avwv();
      }
      Bounds.avvk = null;
    }

    private void RenderLocked(Block block, bool force)
    {
      lock (ayot)
      {
        // Chart, picture and OLE blocks go to ayqw and all other kinds to ExportElement. Any
        // exception becomes a RecordException whose error code shows which path failed.
        switch (block.izm())
        {
          case RecordKind.Chart:
          case RecordKind.Picture:
          case RecordKind.OleObject:
            try
            {
              this.ayqw(block, force);
              break;
            }
            catch (Exception)
            {
              throw new RecordException(ErrorCode.Unknown, RecordTableEnumerator.b("", 7));
            }
          default:
            try
            {
              this.ExportElement(block, force);
              break;
            }
            catch (Exception)
            {
              throw new RecordException(ErrorCode.ExportFailed, RecordTableEnumerator.b("", 7));
            }
        }
      }
    }
}
