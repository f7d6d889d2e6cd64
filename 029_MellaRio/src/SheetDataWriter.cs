/*
 * Holds a sheet's row and cell store along with its default row height and default column width,
 * and turns addresses and coordinates into cell lookups and range objects. The constructor stores
 * the owner and options and then calls Initialize, which builds every collection and derives the
 * starting height and width from the workbook's digit width, padding and DPI. Height is kept in
 * twentieths of a point and converted to points or pixels when read. Width setters all end in
 * ApplyZoom, which writes the cells table. ExportToDataTable copies a rectangular block into a
 * DataTable whose column types come from a defaults array.
 */
using System;
using System.Collections;
using System.Data;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetDataWriter : IEnumerable
{
    /// <summary>
    /// Default row height in twentieths of a point: 255 is 12.75 pt, and GetHeightInPoints divides
    /// by 20.
    /// </summary>
    internal double standardHeight;
    private bool hasAutoFilter;
    private RangeCollection fontTable;
    private FilterCollection filters;
    private CellBoundsList formatWriter;
    private ChunkSource owner;
    private RowCollection2 cellBlocks;
    private SheetContext document;
    private PageMargins2 autoFilter;
    private HyperlinkCollection drawingItems;
    private bool hasFrozenPanes;
    private short baseIndex = -1;
    /// <summary>
    /// Bit 1 is set by SetHeightInPoints and tells GetHeightInPoints to return the stored height
    /// exactly instead of snapping it to whole pixels.
    /// </summary>
    private byte flags;
    private RecordTable3 cells;
    private byte lastLevel;
    private byte cachedHeight;
    private ElementCollection2 listeners;

    /// <summary>
    /// Both fields must be assigned before Initialize runs, because it passes document to three
    /// collections and hands this writer to RowCollection2.
    /// </summary>
    internal SheetDataWriter(ChunkSource owner, SheetContext document)
    {
        this.document = document;
        this.owner = owner;
        Initialize();
    }

    public int CellCount()
    {
        return cellBlocks.Count;
    }

    /// <summary>
    /// Returns enumerator that can be used to iterate through rows collection.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return new PageEnumerator(cellBlocks);
    }

    public IEnumerator GetCellEnumerator()
    {
        return new CellIterator(cellBlocks);
    }

    internal double GetStandardHeight()
    {
        return standardHeight;
    }

    internal int GetStandardHeightCode()
    {
        // Truncates the stored twentieths to a ushort, so 264.0 gives 264.
        return (ushort)standardHeight;
    }

    internal RangeCollection GetFontTable()
    {
        return fontTable;
    }

    internal FilterCollection GetStyleTable()
    {
        return filters;
    }

    internal ChunkSource GetOwner()
    {
        return owner;
    }

    public RowCollection2 GetCellStore()
    {
        return cellBlocks;
    }

    internal SheetContext GetOptions()
    {
        return document;
    }

    private void Initialize()
    {
        Workbook.GetSettings().Prepare();
        listeners = new ElementCollection2();
        fontTable = new RangeCollection();
        filters = new FilterCollection();
        formatWriter = new CellBoundsList();
        // Example with a digit width of 7 and padding of 5: total is 61, rounded is (61/8+1)*8 =
        // 64, and the width is 8 + 3/7, about 8.43. An exact multiple also moves up a full step,
        // so 64 becomes 72.
        int totalPixels = Workbook.GetMaxDigitWidth() * 8 + Workbook.GetPaddingPixels();
        int roundedPixels = (totalPixels / 8 + 1) * 8;
        double defaultWidth = 8d + (roundedPixels - totalPixels) * 1d / Workbook.GetMaxDigitWidth();
        standardHeight = 255d;
        hasAutoFilter = false;
        // The height is 255 (12.75 pt) at 96 DPI and 264 (13.2 pt) at any other DPI.
        if (Workbook.GetDpi() != 96)
        {
            standardHeight = 264d;
        }
        cellBlocks = new RowCollection2(this, standardHeight, 16);
        drawingItems = new HyperlinkCollection(document);
        autoFilter = new PageMargins2(document);
        cells = new RecordTable3(document, defaultWidth);
    }

    internal PageMargins2 GetMergeTable()
    {
        return autoFilter;
    }

    internal HyperlinkCollection GetFormulaCache()
    {
        return drawingItems;
    }

    internal ArrayList GetPendingCells()
    {
        ArrayList items = formatWriter.GetItems();
        return items;
    }

    internal void RemoveMatchingCells()
    {
        if (formatWriter == null || formatWriter.Count < 1)
        {
            return;
        }

        // Count is read again on every pass because the inner loop removes items. With zero items
        // the method returns early, and with one item this loop does not run.
        for (int i = 0; i < formatWriter.Count - 1; i++)
        {
            CellRange7 current = formatWriter[i];
            // Later ranges are scanned from the end. Ranges that do not overlap current are kept,
            // and overlapping ones are folded into current and removed.
            for (int j = formatWriter.Count - 1; j > i; j--)
            {
                CellRange7 other = formatWriter[j];
                if (RangeListOperations.GetOverlapRange(current, other) == null)
                {
                    continue;
                }

                if (Workbook.GetSettings().IgnoresOverlaps() || RangeListOperations.IsIdenticalRange(current, other))
                {
                    formatWriter.RemoveAt(j);
                }
                else
                {
                    // The combined range can now overlap ranges the scan already passed. Setting j
                    // to Count restarts the inner loop at the last item after the decrement.
                    current = RangeListOperations.IntersectRanges(current, other);
                    formatWriter.RemoveAt(j);
                    j = formatWriter.Count;
                }
            }
            // Writes the possibly combined range back at its position.
            formatWriter.SetItem(i, current);
        }
    }

    public Cell3 GetCell(int row, int column)
    {
        return cellBlocks.GetCell(row, column, true, false, false);
    }

    public Track GetRow(int row)
    {
        return GetCellStore().GetRow(row, true, false);
    }

    public Cell3 GetCellAt(int row, int column)
    {
        return cellBlocks.GetCell(row, column, true, false, false);
    }

    public Track GetRowByIndex(int row)
    {
        return GetCellStore().GetRow(row, true, false);
    }

    public Cell GetColumn(int column)
    {
        return Cells.GetColumn(column);
    }

    /// <summary>
    /// Returns false when no row comes back; otherwise it returns the row's IsSelected result.
    /// </summary>
    public bool HasRow(int row)
    {
        Track track = GetCellStore().GetRow(row, true, false);
        if (track == null)
        {
            return false;
        }
        return track.IsSelected();
    }

    public bool HasColumn(int column)
    {
        // When no column object exists, the hidden state comes from Cells.IsColumnHidden for that
        // index.
        Cell item = Cells.GetColumn(column);
        if (item == null)
        {
            return Cells.IsColumnHidden(column);
        }
        return item.IsHidden();
    }

    internal void AddRange(CellRange2 range)
    {
        listeners.AddItem(range);
    }

    /// <summary>
    /// Parses both corners and rejects reversed ones. Sizes are inclusive, so rows 2 and 4 give a
    /// row count of 3.
    /// </summary>
    internal CellRange2 GetRangeFromCorners(string firstCell, string lastCell)
    {
        int firstRow, lastRow, firstColumn, lastColumn;
        DateConverter.ParseAddress(firstCell, out firstRow, out firstColumn);
        DateConverter.ParseAddress(lastCell, out lastRow, out lastColumn);
        if (firstRow > lastRow || firstColumn > lastColumn)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 13));
        }
        return CreateRange(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);
    }

    /// <summary>
    /// Zero counts throw here, and ValidateRangeBounds checks the last row and column,
    /// row+rowCount-1 and column+columnCount-1.
    /// </summary>
    internal CellRange2 CreateRange(int row, int column, int rowCount, int columnCount)
    {
        if (rowCount == 0 || columnCount == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 15));
        }
        SpreadsheetUtilities.ValidateRangeBounds(row, column, row + rowCount - 1, column + columnCount - 1);
        CellRange2 range = new CellRange2(row, column, rowCount, columnCount, this);
        return range;
    }

    internal CellRange2 GetRangeByAddress(string address)
    {
        // Drops everything up to the last '!', so a sheet-qualified "Sheet1!A1:B2" becomes
        // "A1:B2".
        int splitIndex = address.LastIndexOf('!');
        if (splitIndex != -1)
        {
            address = address.Substring(splitIndex + 1);
        }

        splitIndex = address.IndexOf(':');
        if (splitIndex == -1)
        {
            // A reference with no colon becomes a 1x1 range after a fixed token is stripped from
            // it.
            address = address.Replace(RecordTableEnumerator.b("", 14), "");
            int row, column;
            DateConverter.ParseAddress(address, out row, out column);
            return CreateRange(row, column, 1, 1);
        }

        string first = address.Substring(0, splitIndex).Replace(RecordTableEnumerator.b("", 14), "");
        string last = address.Substring(splitIndex + 1).Replace(RecordTableEnumerator.b("", 14), "");

        // A leading digit marks a row span. "3:5" gives zero-based rows 2 to 4, a count of 3,
        // built as full-width rows.
        if (char.IsDigit(first[0]))
        {
            int firstRow = int.Parse(first) - 1;
            int lastRow = int.Parse(last) - 1;
            return CreateColumnRange(firstRow, lastRow - firstRow + 1, false);
        }

        // A part that does not end in a digit is read as column letters, as in "B:D", and yields
        // whole columns. Any other form is read as two cell corners.
        if (!char.IsDigit(first[first.Length - 1]))
        {
            int firstColumn = DateConverter.ColumnNameToIndex(first);
            int lastColumn = DateConverter.ColumnNameToIndex(last);
            return CreateColumnRange(firstColumn, lastColumn - firstColumn + 1, true);
        }

        return GetRangeFromCorners(first, last);
    }

    internal CellRange2 CreateColumnRange(int index, int count, bool isColumn)
    {
        // Only the last index is checked against the grid limits. Whole columns span 1048576 rows
        // and whole rows span 16384 columns.
        if (index < 0 || count <= 0)
        {
            throw new ArgumentException();
        }

        if (isColumn)
        {
            SpreadsheetUtilities.ValidateColumnIndex(index + count - 1);
            CellRange2 columns = new CellRange2(0, index, 1048576, count, this);
            return columns;
        }

        SpreadsheetUtilities.ValidateRowIndex(index + count - 1);
        CellRange2 rows = new CellRange2(index, 0, count, 16384, this);
        return rows;
    }

    public Cell3 this[int index]
    {
        get
        {
            return cellBlocks.GetCellByIndex(index);
        }
    }

    /// <summary>
    /// Unlike GetCell, this checks the coordinates first and passes false, true, true to the store.
    /// </summary>
    public Cell3 this[int row, int column]
    {
        get
        {
            SpreadsheetUtilities.ValidateCellCoordinates(row, column);
            return cellBlocks.GetCell(row, column, false, true, true);
        }
    }

    /// <summary>
    /// The parsed name is passed straight to the store without the coordinate check made by the
    /// integer indexer.
    /// </summary>
    public Cell3 this[string name]
    {
        get
        {
            int row = 0;
            int column = 0;
            DateConverter.ParseAddress(name, out row, out column);
            return cellBlocks.GetCell(row, column, false, true, true);
        }
    }

    internal Cell3 GetCellByIndex(int index)
    {
        return cellBlocks.GetCellByIndex(index);
    }

    internal Cell3 GetCellByAddress(string name)
    {
        int row = 0;
        int column = 0;
        DateConverter.ParseAddress(name, out row, out column);
        return cellBlocks.GetCell(row, column, false, true, true);
    }

    internal Cell3 GetCellWithFlags(int row, int column, bool create, bool checkRow, bool checkColumn)
    {
        return cellBlocks.GetCell(row, column, create, checkRow, checkColumn);
    }

    internal Cell3 GetCellAtWithFlag(int row, int column, bool create)
    {
        return cellBlocks.GetCell(row, column, create, true, true);
    }

    public void Flush()
    {
        cellBlocks.Flush();
    }

    /// <summary>
    /// Divides the default column width in pixels by the DPI, so 64 pixels at 96 DPI gives about
    /// 0.667. SetZoom reverses this and rounds to whole pixels.
    /// </summary>
    public double GetZoom()
    {
        return GetZoomPercent() * 1f / Workbook.GetDpi();
    }

    public void SetZoom(double value)
    {
        SetZoomPercent((int)(value * Workbook.GetDpi() + 0.5));
    }

    private double GetZoomFactor()
    {
        // Returns 1.05 when the options' alignment kind is Justify and 1 otherwise.
        bool isScaled = document.GetAlignmentKind() == AlignmentKind3.Justify;
        return isScaled ? 1.05 : 1d;
    }

    public int GetZoomPercent()
    {
        double width = Cells.GetDefaultWidth();
        return TextHelper.WidthToPixels(width, Workbook);
    }

    public void SetZoomPercent(int value)
    {
        ApplyZoom(TextHelper.PixelsToWidth((double)value, Workbook));
    }

    public double GetScaleFactor()
    {
        return Cells.GetDefaultWidth();
    }

    public void SetZoomRounded(double value)
    {
        // The negated comparisons also reject NaN, so only values in [0, 256) are applied.
        if (!(value >= 0d) || !(value < 256d))
        {
            return;
        }

        double width = value;
        int digitWidth = Workbook.GetMaxDigitWidth();
        // The character padding is scaled by digitWidth/256 and rounded to whole pixels.
        int padding = (int)(Workbook.GetCharacterPadding() / 256d * digitWidth + 0.5);
        int pixels;
        // Snaps the width to whole pixels and back to two decimals. With a digit width of 7 and
        // padding of 5, 8.43 gives 71 pixels and returns 8.43. Below 1, a width of 0.5 gives 6
        // pixels and returns 0.5.
        if (width >= 1d)
        {
            pixels = (int)((width + 1d) * digitWidth + padding + 0.5);
            width = (int)((pixels - padding - digitWidth) * 100d / digitWidth + 0.5) / 100d;
        }
        else
        {
            pixels = (int)(width * (digitWidth + padding) + 0.5);
            width = (int)(pixels * 100d / (digitWidth + padding) + 0.5) / 100d;
        }
        ApplyZoom(width);
    }

    /// <summary>
    /// Every width setter ends here. The flag it raises is what IsZoomApplied reports.
    /// </summary>
    internal void ApplyZoom(double width)
    {
        hasFrozenPanes = true;
        cells.SetDefaultWidth(width);
    }

    internal bool IsZoomApplied()
    {
        return hasFrozenPanes;
    }

    public double GetHeightInPoints()
    {
        // Without bit 1, the height is rounded up to whole pixels at the current DPI. At 96 DPI,
        // 250 twentieths is 12.5 pt, about 16.67 pixels, which rounds up to 17 pixels, or 12.75
        // pt.
        if ((flags & 1) != 0)
        {
            return standardHeight / 20d;
        }
        return Math.Ceiling(standardHeight / 20d * Workbook.GetDpi() / 72d) * 72d / Workbook.GetDpi();
    }

    public void SetHeightInPoints(double height)
    {
        // Heights below 0 or above 409.5 are ignored silently. Otherwise 15.3 pt is stored as 306.
        if (height < 0d || height > 409.5)
        {
            return;
        }

        standardHeight = (int)(height * 20d + 0.5);
        cellBlocks.SetDefaultRowHeight(standardHeight, false);
        flags |= 1;
    }

    public int GetHeightInPixels()
    {
        // Uses the vertical DPI, while GetHeightInPoints rounds with GetDpi.
        return (int)(GetHeightInPoints() * Workbook.GetVerticalDpi() / 72d + 0.5);
    }

    public void SetHeightInPixels(int pixels)
    {
        // At a vertical DPI of 96, 20 pixels become 15 pt.
        SetHeightInPoints((double)(pixels * 72f / Workbook.GetVerticalDpi()));
    }

    public DataTable ExportToDataTable(int firstRow, int firstColumn, int rowCount, int columnCount, object[] defaults)
    {
        DataTable table = new DataTable();
        FillDataTable(table, firstRow, firstColumn, rowCount, columnCount, defaults);

        // Every row in the range gets a DataRow even when the sheet has no such row. Missing rows
        // and cells keep the column defaults.
        for (int row = firstRow; row < firstRow + rowCount; row++)
        {
            DataRow dataRow = table.NewRow();
            table.Rows.Add(dataRow);
            Track track = GetCellStore().GetRow(row, true, false);
            if (track == null)
            {
                continue;
            }

            for (int column = firstColumn; column < firstColumn + columnCount; column++)
            {
                Cell3 cell = track.FindAt(column);
                if (cell == null)
                {
                    continue;
                }

                int index = column - firstColumn;
                switch (cell.ValueType())
                {
                    case CellType2.Boolean:
                        dataRow[index] = (object)cell.ResolveBool();
                        break;
                    case CellType2.DateTime:
                        // Date cells stay DateTime only in DateTime-typed columns; other columns
                        // get the display text.
                        if (table.Columns[index].DataType == typeof(DateTime))
                        {
                            dataRow[index] = (object)cell.AsDateTime();
                        }
                        else
                        {
                            dataRow[index] = (object)cell.GetDisplayText();
                        }
                        break;
                    case CellType2.String:
                    case CellType2.Error:
                    case CellType2.Formula:
                        string text = cell.GetDisplayText();
                        // Empty or null text is skipped, so the column default stays.
                        if (text != null && text != "")
                        {
                            dataRow[index] = (object)text;
                        }
                        break;
                    case CellType2.Number:
                        // Numbers are converted to match the column type. Columns of any other
                        // type, such as Boolean, keep their default.
                        switch (Type.GetTypeCode(table.Columns[index].DataType))
                        {
                            case TypeCode.Int32:
                                dataRow[index] = (object)cell.ConvertToInt();
                                break;
                            case TypeCode.Double:
                                dataRow[index] = (object)cell.ConvertToDouble();
                                break;
                            case TypeCode.DateTime:
                                dataRow[index] = (object)cell.AsDateTime();
                                break;
                            case TypeCode.String:
                                string display = cell.GetDisplayText();
                                // Uses the display text when there is one, otherwise the number's
                                // ToString.
                                if (display != null)
                                {
                                    dataRow[index] = (object)display;
                                }
                                else
                                {
                                    double number = cell.ConvertToDouble();
                                    dataRow[index] = (object)number.ToString();
                                }
                                break;
                        }
                        break;
                }
            }
        }

        return table;
    }

    /// <summary>
    /// Each column defaults to string. A non-null default sets both the type and DefaultValue, so
    /// defaults {0, null} give an Int32 column defaulting to 0 followed by a string column.
    /// </summary>
    private void FillDataTable(DataTable table, int firstRow, int firstColumn, int rowCount, int columnCount, object[] defaults)
    {
        for (int i = 0; i < columnCount; i++)
        {
            DataColumn column = new DataColumn();
            if (defaults == null || defaults.Length <= i || defaults[i] == null)
            {
                column.DataType = typeof(string);
            }
            else
            {
                column.DataType = defaults[i].GetType();
                column.DefaultValue = defaults[i];
            }
            table.Columns.Add(column);
        }
    }
}
