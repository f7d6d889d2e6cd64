/*
 * Represents a constant two-dimensional array operand in formula evaluation. It keeps the jagged
 * array it was given and serves items by row and column. AppendTo writes the array in brace
 * notation, and the row and column separators change when the cell's format is Localized.
 * ValueEquals first compares row counts and then compares each row with
 * FormulaHelpers.SequenceEquals.
 */
using System.Text;

internal class ArrayConstant2 : NodeBase
{
    /// <summary>
    /// Jagged array of rows. A row may be null, and GetValueAt and AppendTo both allow for that.
    /// </summary>
    private IRangeFormatter[][] values;

    public ArrayConstant2(IRangeFormatter[][] values)
    {
        this.values = values;
    }

    public IRangeFormatter[][] Values()
    {
        return values;
    }

    public override SlotKind DataType()
    {
        return SlotKind.Array;
    }

    public override object Value()
    {
        return values;
    }

    public override OperandKind GetMode(FormulaEvaluationCell cell)
    {
        return OperandKind.Array;
    }

    public override byte TokenCode()
    {
        return 32;
    }

    public override IRangeFormatter FirstValue(FormulaEvaluationCell cell)
    {
        // Reads the top-left item directly, so at least one non-null row holding one item is
        // required.
        return values[0][0];
    }

    public override IRowCollection GetRows(FormulaEvaluationCell cell, OperandKind kind)
    {
        return new CellArrayRange(values);
    }

    public override IRangeFormatter GetValueAt(int row, int column, FormulaEvaluationCell cell)
    {
        // A row or column past the end, or a null row, gives the NA error instead of an exception.
        // For example, a 2x3 array asked for row 2 returns NAError.
        if (row >= values.Length || values[row] == null || column >= values[row].Length)
        {
            return ErrorToken.NAError;
        }
        return values[row][column];
    }

    public override void AppendTo(StringBuilder builder, FormulaEvaluationCell cell)
    {
        builder.Append('{');
        if (values != null)
        {
            char rowSeparator = ';';
            char columnSeparator = ',';
            if (cell != null && cell.Format == BuiltinFormat.Localized)
            {
                rowSeparator = '|';
                columnSeparator = ';';
            }
            for (int rowIndex = 0; rowIndex < values.Length; rowIndex++)
            {
                IRangeFormatter[] row = values[rowIndex];
                if (row != null)
                {
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        IRangeFormatter item = row[columnIndex];
                        if (item != null)
                        {
                            item.AppendTo(builder, cell);
                        }
                        builder.Append(columnSeparator);
                    }
                    // Drops the column separator written after the row's last item.
                    builder.Length--;
                }
                builder.Append(rowSeparator);
            }
            // Drops the final row separator. For example, the rows 1,2 and 3,4 build "{1,2;3,4;"
            // and this step trims it before the closing brace, giving {1,2;3,4}.
            builder.Length--;
        }
        builder.Append('}');
    }

    public override bool ValueEquals(IRangeFormatter other)
    {
        if (other.DataType() != SlotKind.Array)
        {
            return false;
        }
        ArrayConstant2 array = (ArrayConstant2)other;
        // An empty or null array is equal only to another empty or null array.
        if (values == null || values.Length < 1)
        {
            return array.values == null || array.values.Length <= 0;
        }
        if (array.values == null || array.values.Length < 1)
        {
            return false;
        }
        if (values.Length != array.values.Length)
        {
            return false;
        }
        for (int index = 0; index < values.Length; index++)
        {
            if (!FormulaHelpers.SequenceEquals(values[index], array.values[index]))
            {
                return false;
            }
        }
        return true;
    }
}
