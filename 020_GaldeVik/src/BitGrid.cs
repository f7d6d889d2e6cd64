/// <summary>
/// Holds a rectangular grid of booleans as one BitSet per row, each sized to the column count, and
/// addresses every cell row first, column second. Cells change through the indexer or the set,
/// clear and toggle helpers, and ToSequenceArray turns each row, top to bottom, into a CodeTable by
/// calling BuildCodeTable on it.
/// </summary>
internal class BitGrid
{
    private int rowCount;
    private int columnCount;
    private BitSet[] lines;

    internal BitGrid(int size)
    {
        this.columnCount = size;
        this.rowCount = size;
        this.lines = new BitSet[size];
        int i = 0;
        while (i < size)
        {
            this.lines[i] = new BitSet(size);
            i++;
        }
    }

    /// <summary>
    /// Takes columns before rows, the reverse of the accessors' order; BitGrid(3, 5) makes five
    /// rows of three bits.
    /// </summary>
    internal BitGrid(int columns, int rows)
    {
        this.columnCount = columns;
        this.rowCount = rows;
        this.lines = new BitSet[rows];
        int i = 0;
        while (i < rows)
        {
            this.lines[i] = new BitSet(columns);
            i++;
        }
    }

    /// <summary>
    /// The result has one entry per row, so a grid with zero rows yields an empty array.
    /// </summary>
    internal CodeTable[] ToSequenceArray()
    {
        CodeTable[] tables = new CodeTable[this.rowCount];
        int i = 0;
        while (i < this.rowCount)
        {
            tables[i] = this.lines[i].BuildCodeTable();
            i++;
        }
        return tables;
    }

    internal void SetBit(int row, int column)
    {
        this.lines[row][column] = true;
    }

    internal void ClearBit(int row, int column)
    {
        this.lines[row][column] = false;
    }

    internal void ToggleBit(int row, int column)
    {
        this.lines[row][column] = !this.lines[row][column];
    }

    internal int RowCount
    {
        get
        {
            return this.rowCount;
        }
    }

    internal int ColumnCount
    {
        get
        {
            return this.columnCount;
        }
    }

    internal bool this[int row, int column]
    {
        get
        {
            return this.lines[row][column];
        }
        set
        {
            this.lines[row][column] = value;
        }
    }
}
