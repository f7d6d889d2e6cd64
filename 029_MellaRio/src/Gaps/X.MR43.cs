// Written from its caller (MR43): the cell-area ranges AreaPtg2.CreateArray makes (twin ReferenceFormula.CreateArea:
// CellRangeCursor / ExpressionPart / EmptyPart), as TileBase array values.

/// <summary>
/// The cells of one sheet row between two columns: one row, last - first + 1 columns. A one-column range gives its
/// cell for every column asked. FirstLevel..MaxLevel are the column offsets of the first and last cells that hold a
/// value (-1 when none), FirstIndex and MaxIndex are 0 then (-1 when none).
/// </summary>
internal class spr23 : TileBase
{
    private readonly ParseContext context;
    private readonly Track row;
    private readonly int first;
    private readonly int low = -1;
    private readonly int high = -1;

    public spr23(ParseContext context, Track row, int first, int last)
    {
        this.context = context;
        this.row = row;
        this.first = first;
        fjy = 1;
        fjz = last - first + 1;
        int count = row != null ? row.Count() : 0;
        if (count == 0)
        {
            return;
        }
        int start = row.BinarySearchEvent(first, 0, count - 1);
        if (start < 0)
        {
            start = -start - 1;
        }
        for (int i = start; i < count; i++)
        {
            Cell cell = row.GetEvent(i);
            if (cell.Column() > last)
            {
                break;
            }
            if (cell.Value != null)
            {
                if (low < 0)
                {
                    low = cell.Column() - first;
                }
                high = cell.Column() - first;
            }
        }
    }

    public override SlotKind Kind { get { return SlotKind.Area; } }

    public override Expression Resolve(int row, int column)
    {
        if (this.row == null || low < 0)
        {
            return null;
        }
        if (fjz == 1)
        {
            column = 0;
        }
        int index = this.row.BinarySearchEvent(first + column, 0, this.row.Count() - 1);
        if (index < 0)
        {
            return null;
        }
        return FormulaEvaluator5.ConvertObject(this.row.GetEvent(index).ComputedValue(), context);
    }

    public override ArrayRange GetRow(int index)
    {
        return this;
    }

    public override ArrayRange GetColumn(int index)
    {
        return new ConstantExpression(Resolve(0, index));
    }

    public override int FirstIndex { get { return low >= 0 ? 0 : -1; } }
    public override int MaxIndex { get { return high >= 0 ? 0 : -1; } }
    public override int FirstLevel { get { return low; } }
    public override int MaxLevel { get { return high; } }
}

/// <summary>
/// A list of values seen as rows x columns (null: every cell empty), with the kind of the node that made it. The
/// list runs row by row, or column by column when columnMajor is set; the offsets say where the range starts in it.
/// </summary>
internal class spr1924 : TileBase
{
    private readonly Expression[] values;
    private readonly bool columnMajor;
    private readonly int columnOffset;
    private readonly int rowOffset;
    private readonly int stride;
    private readonly SlotKind kind;

    public spr1924(Expression[] values, bool columnMajor, int columnOffset, int columns, int rowOffset, int rows, SlotKind kind)
        : this(values, columnMajor, columnOffset, columns, rowOffset, rows, kind, columnMajor ? rows : columns)
    {
    }

    private spr1924(Expression[] values, bool columnMajor, int columnOffset, int columns, int rowOffset, int rows, SlotKind kind, int stride)
    {
        this.values = values;
        this.columnMajor = columnMajor;
        this.columnOffset = columnOffset;
        this.rowOffset = rowOffset;
        this.kind = kind;
        this.stride = stride;
        fjy = rows;
        fjz = columns;
    }

    public override SlotKind Kind { get { return kind; } }

    public override Expression Resolve(int row, int column)
    {
        if (values == null)
        {
            return null;
        }
        int index = columnMajor ? (columnOffset + column) * stride + rowOffset + row : (rowOffset + row) * stride + columnOffset + column;
        return index < values.Length ? values[index] : null;
    }

    public override ArrayRange GetRow(int index)
    {
        if (fjy == 1)
        {
            return this;
        }
        return new spr1924(values, columnMajor, columnOffset, fjz, rowOffset + index, 1, kind, stride);
    }

    public override ArrayRange GetColumn(int index)
    {
        if (fjz == 1)
        {
            return this;
        }
        return new spr1924(values, columnMajor, columnOffset + index, 1, rowOffset, fjy, kind, stride);
    }

    public override int FirstIndex { get { return values == null ? -1 : 0; } }
    public override int MaxIndex { get { return values == null ? -1 : fjy - 1; } }
    public override int FirstLevel { get { return values == null ? -1 : 0; } }
    public override int MaxLevel { get { return values == null ? -1 : fjz - 1; } }
}

/// <summary>
/// The cells of one sheet from firstRow, firstColumn to lastRow, lastColumn, each evaluated as the formula engine
/// reads a cell. A one-row or one-column range gives its row or column for every index asked.
/// </summary>
internal class spr4402 : TileBase
{
    private readonly ParseContext context;
    private readonly SheetDataWriter sheet;
    private readonly int firstRow;
    private readonly int firstColumn;

    public spr4402(ParseContext context, SheetDataWriter sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.context = context;
        this.sheet = sheet;
        this.firstRow = firstRow;
        this.firstColumn = firstColumn;
        fjy = lastRow - firstRow + 1;
        fjz = lastColumn - firstColumn + 1;
    }

    public override SlotKind Kind { get { return SlotKind.Area; } }

    public override Expression Resolve(int row, int column)
    {
        if (fjy == 1)
        {
            row = 0;
        }
        if (fjz == 1)
        {
            column = 0;
        }
        return FormulaEvaluator5.EvaluateScope(sheet.GetCellAt(firstRow + row, firstColumn + column), context);
    }

    public override ArrayRange GetRow(int index)
    {
        if (fjy == 1)
        {
            return this;
        }
        int row = firstRow + index;
        return new spr4402(context, sheet, row, firstColumn, row, firstColumn + fjz - 1);
    }

    public override ArrayRange GetColumn(int index)
    {
        if (fjz == 1)
        {
            return this;
        }
        int column = firstColumn + index;
        return new spr4402(context, sheet, firstRow, column, firstRow + fjy - 1, column);
    }
}
