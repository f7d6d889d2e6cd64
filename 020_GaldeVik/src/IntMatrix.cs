/// <summary>
/// A two-dimensional grid of integers.
/// </summary>
internal class IntMatrix {
    /// <summary>
    /// Width returns the row count and Height the column count, so width matches the first array
    /// index.
    /// </summary>
    public int Width() { return rowCount; }
    public int Height() { return columnCount; }

    public int GetValue(int row, int column) { return values[row, column]; }
    public void SetValue(int row, int column, int value) { values[row, column] = value; }

    private int[,] values;
    private int rowCount;
    private int columnCount;

    public int this[int row, int column] {
        get {
            return values[row, column];
        }
        set {
            values[row, column] = value;
        }
    }

    public int RowCount {
        get {
            return rowCount;
        }
    }

    public int ColumnCount {
        get {
            return columnCount;
        }
    }

    public IntMatrix(int rowCount, int columnCount) {
        this.rowCount = rowCount;
        this.columnCount = columnCount;
        values = new int[this.rowCount, this.columnCount];
    }

    /// <summary>
    /// Keeps the given array itself rather than a copy, so changes through either reference are
    /// shared; the counts are stored as given, while indexing follows the array's own bounds.
    /// </summary>
    public IntMatrix(int[,] values, int rowCount, int columnCount) {
        this.rowCount = rowCount;
        this.columnCount = columnCount;
        this.values = values;
    }
}
