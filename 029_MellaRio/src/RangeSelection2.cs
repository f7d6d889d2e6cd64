/// <summary>
/// Tracks a selection as a list of cell ranges plus an active cell and the index of the range
/// holding it. AddRect grows or replaces the list. SetCell moves the active cell and adds a
/// one-cell range when no range holds it. CopyFrom appends another selection's state. Row is stored
/// as an int, but Column and SelectedIndex as shorts, so larger values are truncated.
/// </summary>
internal class RangeSelection2
{
    private byte kind;
    private int row;
    private short column;
    private short selectedIndex;
    private System.Collections.ArrayList ranges;

    internal RangeSelection2(int kind)
    {
        this.kind = (byte)kind;
        ranges = new System.Collections.ArrayList();
    }

    internal void AddRect(int firstRow, int firstColumn, int rowCount, int columnCount, bool replace)
    {
        if (replace)
        {
            ranges.Clear();
            selectedIndex = 0;
        }
        // Last coordinates are inclusive: firstRow 2 with rowCount 3 ends at row 4.
        ranges.Add(CellRange5.FromCoordinates(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1));
        // Only a replacing call moves the active cell, to the top-left corner of the sole
        // remaining range.
        if (replace)
        {
            row = firstRow;
            column = (short)firstColumn;
        }
    }

    internal void SetCell(int cellRow, int cellColumn)
    {
        row = cellRow;
        column = (short)cellColumn;
        selectedIndex = -1;
        // Takes the first stored range that holds the cell, comparing cellRow with firstColumn and
        // lastColumn and cellColumn with firstRow and lastRow. The new range below is filled with
        // the same pairing.
        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange5 range = (CellRange5)ranges[i];
            if (cellRow < range.firstColumn || cellRow > range.lastColumn)
            {
                continue;
            }
            if (cellColumn < range.firstRow || cellColumn > range.lastRow)
            {
                continue;
            }
            selectedIndex = (short)i;
            break;
        }
        if (selectedIndex != -1)
        {
            return;
        }
        var cell = default(CellRange5);
        cell.firstColumn = cellRow;
        cell.lastColumn = cellRow;
        cell.firstRow = cellColumn;
        cell.lastRow = cellColumn;
        // The new one-cell range goes at the end, so its index is the old count.
        selectedIndex = (short)ranges.Count;
        ranges.Add(cell);
    }

    internal byte Kind
    {
        get
        {
            return kind;
        }
        set
        {
            kind = value;
        }
    }

    public System.Collections.ArrayList Ranges
    {
        get
        {
            return ranges;
        }
        set
        {
            ranges = value;
        }
    }

    internal int Row
    {
        get
        {
            return row;
        }
        set
        {
            row = value;
        }
    }

    internal int Column
    {
        get
        {
            return column;
        }
        set
        {
            column = (short)value;
        }
    }

    internal string Label()
    {
        return DateConverter.GetCellName(row, column);
    }

    internal int SelectedIndex
    {
        get
        {
            return selectedIndex;
        }
        set
        {
            selectedIndex = (short)value;
        }
    }

    internal void CopyFrom(RangeSelection2 source)
    {
        column = source.column;
        selectedIndex = source.selectedIndex;
        row = source.row;
        kind = source.kind;
        // Ranges are appended to the current list, so anything it already held stays ahead of the
        // copied entries.
        for (int i = 0; i < source.ranges.Count; i++)
        {
            ranges.Add((CellRange5)source.ranges[i]);
        }
    }
}
