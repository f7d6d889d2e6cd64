/*
 * Writes numeric arrays and table captions into a sheet's cells, sets and reads row heights and
 * column widths, and exposes counts over the row store. Cell writes go through GetCellAtWithFlag
 * and clip ranges at row 1048575 and column 16383 instead of failing. Each row-height setter ends
 * in ApplyRowHeight, which stores the height in twentieths on a Track in cellBlocks; the getters
 * convert back from that. Pixel and inch column setters convert through Workbook's rfp, rfo and
 * rfq values and end in SetColumnWidth, which stores a rounded width on the column's Cell.
 */
using System;
using System.Collections;
using System.Data;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetDataWriter : IEnumerable
{
    /// <summary>
    /// Writes values[r, c] to cell (firstRow + r, firstColumn + c). The start must be in range, but
    /// rows or columns past the sheet edge are dropped; for example, a 10-row matrix at firstRow
    /// 1048570 writes only its first 6 rows. An empty array gives upper bounds of -1, so nothing is
    /// written.
    /// </summary>
    public void WriteMatrix(double[,] values, int firstRow, int firstColumn)
    {
        Workbook.rdq().acyi();

        if (firstRow < 0 || firstRow > 1048575)
            throw new ArgumentException(RecordTableEnumerator.b("", 8));

        if (firstColumn < 0 || firstColumn > 16383)
            throw new ArgumentException(RecordTableEnumerator.b("", 8));

        int lastRow = values.GetUpperBound(0);
        int lastColumn = values.GetUpperBound(1);

        // lastRow is a zero-based index, so clipping keeps firstRow + lastRow at most 1048575.
        if (lastRow + firstRow > 1048575)
            lastRow = 1048575 - firstRow;

        if (lastColumn + firstColumn > 16383)
            lastColumn = 16383 - firstColumn;

        for (int row = 0; row <= lastRow; row++)
        {
            for (int column = 0; column <= lastColumn; column++)
            {
                GetCellAtWithFlag(firstRow + row, firstColumn + column, false).SetNumber(values[row, column]);
            }
        }
    }

    /// <summary>
    /// Writes one value per cell, down from firstRow when isVertical is true and otherwise across
    /// from firstColumn. Values that would fall past the last row or column are dropped.
    /// </summary>
    public void WriteVector(double[] values, int firstRow, int firstColumn, bool isVertical)
    {
        Workbook.rdq().acyi();

        if (firstRow < 0 || firstRow > 1048575)
            throw new ArgumentException(RecordTableEnumerator.b("", 15));

        if (firstColumn < 0 || firstColumn > 16383)
            throw new ArgumentException(RecordTableEnumerator.b("", 15));

        int count = values.Length;

        if (isVertical)
        {
            // count is a length, hence the + 1: at firstRow 1048570, at most 6 values fit (rows
            // 1048570 to 1048575).
            if (firstRow + count > 1048575)
                count = 1048575 - firstRow + 1;

            for (int i = 0; i < count; i++)
            {
                GetCellAtWithFlag(firstRow + i, firstColumn, false).SetNumber(values[i]);
            }
            return;
        }

        if (firstColumn + count > 16383)
            count = 16383 - firstColumn + 1;

        for (int i = 0; i < count; i++)
        {
            GetCellAtWithFlag(firstRow, firstColumn + i, false).SetNumber(values[i]);
        }
    }

    /// <summary>
    /// Writes each DataColumn.Caption as a string along one row. Asking for more columns than the
    /// table has writes only the table's columns.
    /// </summary>
    private void WriteColumnCaptions(DataTable table, int row, int firstColumn, int columnCount)
    {
        Workbook.rdq().acyi();

        if (table.Columns.Count < columnCount)
            columnCount = table.Columns.Count;

        for (int i = 0; i < columnCount; i++)
        {
            string caption = table.Columns[i].Caption;
            Cell3 cell = GetCellAtWithFlag(row, (short)(firstColumn + i), false);
            cell.SetStringValue(caption);
        }
    }

    internal bool IsHidden
    {
        get { return hasAutoFilter; }
        set { hasAutoFilter = value; }
    }

    internal void ApplyFormat(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        formatWriter.kbf(this, firstRow, firstColumn, lastRow, lastColumn);
    }

    internal void ApplyFormatWithFlag(int firstRow, int firstColumn, int lastRow, int lastColumn, bool flag)
    {
        formatWriter.kbf(this, firstRow, firstColumn, lastRow, lastColumn, true, flag);
    }

    internal void ApplyFormatWithFlags(int firstRow, int firstColumn, int lastRow, int lastColumn, bool first, bool second)
    {
        formatWriter.kbf(this, firstRow, firstColumn, lastRow, lastColumn, first, second);
    }

    internal void ApplyGridFormat(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        formatWriter.kbf(firstRow, firstColumn, lastRow, lastColumn);
    }

    internal void HideRow(int row)
    {
        ApplyRowHeight(row, 0d);
    }

    internal void SetRowHeight(int row, double height)
    {
        ApplyRowHeight(row, height);
    }

    public void SetRowHeightPixels(int row, int pixels)
    {
        double height = pixels * 72f / Workbook.rfs();
        ApplyRowHeight(row, height);
    }

    public void SetRowHeightInches(int row, double inches)
    {
        ApplyRowHeight(row, inches * 72d);
    }

    /// <summary>
    /// Every row-height setter funnels into this method. It takes a height from 0 to 409.5, rounds
    /// it to twentieths, and stores it as the Track's Duration, so 15.3 becomes 306. The largest
    /// value, 8190, fits the ushort.
    /// </summary>
    public void ApplyRowHeight(int row, double height)
    {
        if (height < 0d || height > 409.5)
            throw new RecordException(ErrorCode.ValueOutOfRange, RecordTableEnumerator.b("", 12));

        int twips = (int)(height * 20d + 0.5);
        ushort duration = (ushort)twips;
        // The track for the row is fetched or created here, so setting a height can add a row
        // entry even when the row has no cells.
        Track track = cellBlocks.ttd(row, false, true);
        track.Duration(duration);

        // A zero height is also what HideRow uses, so it sets the track's IsEnabled flag along
        // with the zero Duration.
        if (height == 0d)
            track.IsEnabled(true);
        else
            track.IsEnabled(false);
    }

    /// <summary>
    /// Rows without a track report GetHeightInPoints(), or 0 when IsProtected. A row with a track
    /// reports Duration / 20, for example 306 gives 15.3, unless track.IsSelected() is true, in
    /// which case it reports 0.
    /// </summary>
    public double GetRowHeight2(int row)
    {
        SpreadsheetUtilities.ValidateRowIndex(row);
        int index = cellBlocks.tti(row);

        if (index == -1)
        {
            if (!IsProtected)
                return GetHeightInPoints();
            return 0d;
        }

        Track track = cellBlocks.tte(index);
        if (!track.IsSelected())
            return track.Duration() / 20d;
        return 0d;
    }

    /// <summary>
    /// Converts the stored height to pixels through Workbook.rdr(): Duration 300 is 15, and with
    /// rdr() at 96 that gives 15 * 96 / 72 = 20. An out-of-range row or a row without a track falls
    /// back to the default height instead of throwing. This path does not check IsSelected.
    /// </summary>
    internal int GetRowHeightPixels(int row)
    {
        if (row < 0 || row > 1048575)
            return (int)(GetHeightInPoints() * Workbook.rdr() / 72d + 0.5);

        int index = cellBlocks.tti(row);
        if (index == -1)
            return (int)(GetHeightInPoints() * Workbook.rdr() / 72d + 0.5);

        Track track = cellBlocks.tte(index);
        return (int)(track.Duration() / 20d * Workbook.rdr() / 72d + 0.5);
    }

    internal void HideColumn(int column)
    {
        SetColumnWidth(column, 0d);
    }

    /// <summary>
    /// Scales the height from GetRowHeight2 by Workbook.rfs() / 72 and truncates the result instead
    /// of rounding it.
    /// </summary>
    public int GetRowHeightTwips(int row)
    {
        double height = GetRowHeight2(row);
        return (int)(height * Workbook.rfs() / 72d);
    }

    public double GetRowHeightInches(int row)
    {
        double height = GetRowHeight2(row);
        return height / 72d;
    }

    /// <summary>
    /// Widths narrower than charWidth + margin pixels map to a fraction below 1. Wider ones
    /// subtract the rounded padding term and divide by charWidth, rounding to hundredths. With
    /// charWidth 7 and a padding term of 5, 64 pixels gives 843 / 100 = 8.43. No upper clamp is
    /// applied here, so a very wide pixel count reaches SetColumnWidth above 255 and throws.
    /// </summary>
    public void SetColumnWidthPixels(int column, int pixels)
    {
        int charWidth = Workbook.rfp();
        int padding = Workbook.rfo();
        int margin = Workbook.rfq();

        if (pixels < charWidth + margin)
        {
            double narrowWidth = 1d * pixels / (charWidth + margin);
            SetColumnWidth(column, narrowWidth);
            return;
        }

        double width = (int)((pixels - (int)(charWidth * padding / 256d + 0.5)) * 100d / charWidth + 0.5) / 100d;
        SetColumnWidth(column, width);
    }

    /// <summary>
    /// Same conversion as SetColumnWidthPixels, but it caps the result at 255 so SetColumnWidth's
    /// range check cannot reject it.
    /// </summary>
    internal void SetColumnWidthClamped(int column, int pixels)
    {
        int charWidth = Workbook.rfp();
        int padding = Workbook.rfo();
        int margin = Workbook.rfq();

        if (pixels < charWidth + margin)
        {
            double narrowWidth = 1d * pixels / (charWidth + margin);
            SetColumnWidth(column, narrowWidth);
            return;
        }

        double width = (int)((pixels - (int)(charWidth * padding / 256d + 0.5)) * 100d / charWidth + 0.5) / 100d;
        if (width > 255d)
            width = 255d;
        SetColumnWidth(column, width);
    }

    internal void SetColumnWidthFallback(int column, int pixels)
    {
        int charWidth = Workbook.rfp();
        int padding = Workbook.rfo();
        int margin = Workbook.rfq();

        if (pixels < charWidth + margin)
        {
            double narrowWidth = 1d * pixels / (charWidth + margin);
            if (narrowWidth > 255d)
                narrowWidth = 255d;
            SetColumnWidth(column, narrowWidth);
            return;
        }

        double width = (int)((pixels - (int)(charWidth * padding / 256d + 0.5)) * 100d / charWidth + 0.5) / 100d;
        if (width > 255d)
            width = 255d;
        SetColumnWidth(column, width);
    }

    public void SetColumnWidthInches(int column, double inches)
    {
        SetColumnWidthPixels(column, (int)(Workbook.rfs() * inches + 0.5));
    }

    /// <summary>
    /// Accepts 0 to 255 and snaps the width to a whole pixel count and back. With charWidth 7 and
    /// padding 5, 8.43 gives pixels (9.43 * 7 + 5 + 0.5) = 71, then (71 - 5 - 7) / 7 = 8.43. Widths
    /// below 1 scale by charWidth + padding instead.
    /// </summary>
    public void SetColumnWidth(int column, double width)
    {
        if (width > 255d || width < 0d)
            throw new RecordException(ErrorCode.ValueOutOfRange, RecordTableEnumerator.b("", 19));

        int charWidth = Workbook.rfp();
        int padding = (int)(Workbook.rfo() / 256d * charWidth + 0.5);
        int pixels;

        if (width >= 1d)
        {
            pixels = (int)((width + 1d) * charWidth + padding + 0.5);
            width = (int)((pixels - padding - charWidth) * 100d / charWidth + 0.5) / 100d;
        }
        else
        {
            pixels = (int)(width * (charWidth + padding) + 0.5);
            width = (int)(pixels * 100d / (charWidth + padding) + 0.5) / 100d;
        }

        // The snapped width is stored on the column's Cell through vlr, which GetColumnWidth reads
        // back.
        Cell cell = cells[column];
        cell.vlr(width);
    }

    /// <summary>
    /// Starts from Cells.aoge(column, true) and replaces it with the stored width when the column
    /// has an entry. Unlike GetColumnWidth, this does not check vlx, so a flagged column still
    /// reports its stored width.
    /// </summary>
    internal int GetColumnSpanPixels(int column)
    {
        SpreadsheetUtilities.ValidateColumnIndex(column);
        double width = Cells.aoge(column, true);
        int index = cells.aogm(column);

        if (index != -1)
        {
            Cell cell = cells.aogh(index);
            width = cell.vlr();
        }

        if (width > 1d)
        {
            int widthPixels = (int)(width * Workbook.rfp() + 0.5);
            int padding = (int)(Workbook.rfp() * Workbook.rfo() / 256d + 0.5);
            return widthPixels + padding;
        }

        return (int)(width * (Workbook.rfp() + (int)(Workbook.rfp() * Workbook.rfo() / 256d + 0.5)) + 0.5);
    }

    /// <summary>
    /// Same pixel conversion as GetColumnWidthPixels, but it multiplies by 1.05 when document.jvi()
    /// is AlignmentKind3.Center. For example, 64 pixels becomes 67.
    /// </summary>
    public int GetColumnWidthScaled(int column)
    {
        SpreadsheetUtilities.ValidateColumnIndex(column);
        double width = GetColumnWidth(column);
        bool isScaled = document.jvi() == AlignmentKind3.Center;
        double scale = isScaled ? 1.05 : 1d;

        if (width > 1d)
        {
            int widthPixels = (int)(width * Workbook.rfp() + 0.5);
            int padding = (int)(Workbook.rfp() * Workbook.rfo() / 256d + 0.5);
            return (int)((widthPixels + padding) * scale + 0.5);
        }

        int pixels = (int)(width * (Workbook.rfp() + (int)(Workbook.rfp() * Workbook.rfo() / 256d + 0.5)) + 0.5);
        return (int)(pixels * scale + 0.5);
    }

    public int GetColumnWidthPixels(int column)
    {
        SpreadsheetUtilities.ValidateColumnIndex(column);
        double width = GetColumnWidth(column);

        if (width > 1d)
        {
            int widthPixels = (int)(width * Workbook.rfp() + 0.5);
            int padding = (int)(Workbook.rfp() * Workbook.rfo() / 256d + 0.5);
            return widthPixels + padding;
        }

        return (int)(width * (Workbook.rfp() + (int)(Workbook.rfp() * Workbook.rfo() / 256d + 0.5)) + 0.5);
    }

    public double GetColumnWidthInches(int column)
    {
        return (double)GetColumnWidthPixels(column) / (double)Workbook.rfs();
    }

    /// <summary>
    /// Returns Cells.aoge(column, false) for columns without an entry. For a column with an entry,
    /// it returns 0 when vlx() is set and the stored width otherwise.
    /// </summary>
    public double GetColumnWidth(int column)
    {
        SpreadsheetUtilities.ValidateColumnIndex(column);
        int index = cells.aogm(column);

        if (index == -1)
            return Cells.aoge(column, false);

        Cell cell = cells.aogh(index);
        if (!cell.vlx())
            return cell.vlr();
        return 0d;
    }

    internal CellBoundsList Grid
    {
        get { return formatWriter; }
    }

    internal Workbook2 Workbook
    {
        get { return document.jsn(); }
    }

    /// <summary>
    /// Returns the channel of the first track in cellBlocks order that has items, or 0 when no
    /// track has any.
    /// </summary>
    public int UsedRowCount
    {
        get
        {
            for (int i = 0; i < cellBlocks.Count; i++)
            {
                Track track = cellBlocks.tte(i);
                if (track.HasItems())
                    return track.channel;
            }
            return 0;
        }
    }

    public int BlockCount
    {
        get { return cellBlocks.ttm(); }
    }

    public int RowCount
    {
        get { return cellBlocks.ttd(); }
    }

    /// <summary>
    /// Despite the name, this keeps the smallest column among each non-empty track's first item. It
    /// returns 0 when no track has items.
    /// </summary>
    public int LastColumnIndex
    {
        get
        {
            int result = -1;

            for (int i = 0; i < cellBlocks.Count; i++)
            {
                Track track = cellBlocks.tte(i);
                if (!track.HasItems())
                    continue;

                Cell3 cell = track.GetItem(0);
                if (cell.GetColumn() < result || result < 0)
                    result = cell.GetColumn();
            }

            if (result < 0)
                return 0;
            return result;
        }
    }

    public int ResolveRecordCount(int column)
    {
        return CountRecordsFor(column);
    }

    /// <summary>
    /// Scans tracks from the last to the first and returns the channel of the first track whose
    /// cell at this column is not CellKind6.Blank. A column with no such cell gives 0.
    /// </summary>
    public int CountRecordsFor(int column)
    {
        for (int i = GetCellStore().Count - 1; i >= 0; i--)
        {
            Track track = GetCellStore().tte(i);
            Cell3 cell = track.FindAt(column);

            if (cell != null && cell.ValueKind() != CellKind6.Blank)
                return track.channel;
        }
        return 0;
    }

    public int BlockTotal
    {
        get { return cellBlocks.ttn(); }
    }

    /// <summary>
    /// Passes -1 to GetBlockRowCount, which hands it straight to cellBlocks.ttd.
    /// </summary>
    public int TotalRows
    {
        get { return GetBlockRowCount(-1); }
    }

    internal int GetBlockRowCount(int index)
    {
        return cellBlocks.ttd(index);
    }

    public int ColumnBlockCount
    {
        get { return cellBlocks.tti(); }
    }

    public int DefaultStyle
    {
        get { return baseIndex; }
    }

    /// <summary>
    /// Stores a short in baseIndex; DefaultStyle reads it back as an int.
    /// </summary>
    internal void set_DefaultStyle(short value)
    {
        baseIndex = value;
    }
}
