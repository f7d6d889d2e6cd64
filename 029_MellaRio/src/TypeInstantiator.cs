/*
 * Evaluates a two-operand node against a cell, with array operands broadcast to fit each other.
 * Compute binds both children to the cell, then takes one of three paths. Two scalars go straight
 * to the subclass's Evaluate. One array and one scalar go to a private overload that applies the
 * scalar to each element. Two arrays are paired element by element. Subclasses supply only the
 * scalar combination, and each array result is built from repeated calls to it and wrapped in an
 * ArrayConstant2.
 */
using System;

/// <summary>
/// A node with two operands which are evaluated against a cell. Array operands are combined element by element,
/// with single rows or columns repeated to fit the other operand.
/// </summary>
internal abstract class TypeInstantiator : Node
{
    /// <summary>
    /// Return the result of combining two single operands.
    /// </summary>
    protected abstract IRangeFormatter Evaluate(IRangeFormatter left, IRangeFormatter right, FormulaCell cell);

    /// <summary>
    /// Evaluate both children against <paramref name="cell"/> and combine them.
    /// </summary>
    protected override IRangeFormatter Compute(FormulaCell cell)
    {
        IRangeFormatter left = this.LeftChild();
        if (left != null)
        {
            left = left.Bind(cell);
        }
        IRangeFormatter right = this.RightChild();
        if (right != null)
        {
            right = right.Bind(cell);
        }
        // A null child counts as a scalar, so a missing operand reaches the subclass's Evaluate as
        // null.
        if (left == null || left.DataType() != SlotKind.Array)
        {
            if (right != null && right.DataType() == SlotKind.Array)
            {
                IRangeFormatter[][] rightOnly = ((ArrayConstant2)right).Values();
                return this.Evaluate(left, rightOnly, cell);
            }
            return this.Evaluate(left, right, cell);
        }
        IRangeFormatter[][] leftValues = ((ArrayConstant2)left).Values();
        if (right == null || right.DataType() != SlotKind.Array)
        {
            return this.Evaluate(leftValues, right, cell);
        }
        IRangeFormatter[][] rightValues = ((ArrayConstant2)right).Values();

        // Column counts come from the first row only, so each row is taken to be that long. An
        // empty array has zero rows and zero columns.
        int leftRows = leftValues.Length;
        int leftColumns = 0;
        if (leftRows > 0)
        {
            leftColumns = leftValues[0].Length;
        }
        int rightRows = rightValues.Length;
        int rightColumns = 0;
        if (rightRows > 0)
        {
            rightColumns = rightValues[0].Length;
        }
        // A 1x1 array is handled as a scalar, so it goes to the scalar-with-array overload instead
        // of being broadcast.
        if (leftRows == 1 && leftColumns == 1)
        {
            return this.Evaluate(leftValues[0][0], rightValues, cell);
        }
        if (rightRows == 1 && rightColumns == 1)
        {
            return this.Evaluate(leftValues, rightValues[0][0], cell);
        }

        // On each axis the result is as large as the bigger operand, so a 2x3 left and a 3x2 right
        // give a 3x3 result.
        IRangeFormatter[][] result = new IRangeFormatter[Math.Max(leftRows, rightRows)][];
        int columns = Math.Max(leftColumns, rightColumns);
        // When both shapes match, every position is computed and filler is never written, so it
        // can stay null. Otherwise positions with no matching element get the not-available error.
        ErrorToken filler = null;
        if (rightRows != leftRows || rightColumns != leftColumns)
        {
            filler = ErrorToken.NotAvailable;
        }

        int row = 0;
        for (; row < result.Length; row++)
        {
            result[row] = new IRangeFormatter[columns];
            IRangeFormatter[] leftRow;
            // A row past the end of the left operand reuses its only row when it has exactly one.
            // Otherwise the row loop stops and the trailing loop fills the rest.
            if (row < leftRows)
            {
                leftRow = leftValues[row];
            }
            else if (leftRows == 1)
            {
                leftRow = leftValues[0];
            }
            else
            {
                break;
            }
            IRangeFormatter[] rightRow;
            if (row < rightRows)
            {
                rightRow = rightValues[row];
            }
            else if (rightRows == 1)
            {
                rightRow = rightValues[0];
            }
            else
            {
                break;
            }

            int column = 0;
            // Columns follow the same rule: a single column is repeated, and any other shortfall
            // breaks out so the remaining cells get filler. With a 2x3 left and a 3x2 right,
            // column 2 of rows 0 and 1 becomes not-available.
            for (; column < columns; column++)
            {
                IRangeFormatter leftItem;
                if (column < leftColumns)
                {
                    leftItem = leftRow[column];
                }
                else if (leftColumns == 1)
                {
                    leftItem = leftRow[0];
                }
                else
                {
                    break;
                }
                IRangeFormatter rightItem;
                if (column < rightColumns)
                {
                    rightItem = rightRow[column];
                }
                else if (rightColumns == 1)
                {
                    rightItem = rightRow[0];
                }
                else
                {
                    break;
                }
                result[row][column] = this.Evaluate(leftItem, rightItem, cell);
            }
            // Positions without a matching element get the error value.
            for (; column < columns; column++)
            {
                result[row][column] = filler;
            }
        }
        // Rows without a matching row get the error value.
        for (; row < result.Length; row++)
        {
            // A row that hit the break was allocated before breaking, so only rows the loop never
            // reached need a new array. In the 2x3 and 3x2 example, row 2 is filled entirely with
            // not-available.
            if (result[row] == null)
            {
                result[row] = new IRangeFormatter[columns];
            }
            for (int column = 0; column < columns; column++)
            {
                result[row][column] = filler;
            }
        }

        return new ArrayConstant2(result);
    }

    /// <summary>
    /// Combine every element of <paramref name="values"/> with the single operand <paramref name="right"/>.
    /// </summary>
    private IRangeFormatter Evaluate(IRangeFormatter[][] values, IRangeFormatter right, FormulaCell cell)
    {
        // A 1x1 array collapses to a single result rather than a one-element array.
        if (values.Length == 1 && values[0].Length == 1)
        {
            return this.Evaluate(values[0][0], right, cell);
        }
        if (right != null)
        {
            // The scalar is resolved once against the cell before the loop, and that value is
            // combined with every element. An empty array skips the loop and yields an empty
            // ArrayConstant2.
            right = right.Resolve(cell);
        }
        IRangeFormatter[][] result = new IRangeFormatter[values.Length][];
        for (int row = 0; row < result.Length; row++)
        {
            result[row] = new IRangeFormatter[values[row].Length];
            for (int column = 0; column < result[row].Length; column++)
            {
                result[row][column] = this.Evaluate(values[row][column], right, cell);
            }
        }
        return new ArrayConstant2(result);
    }

    /// <summary>
    /// Combine the single operand <paramref name="left"/> with every element of <paramref name="values"/>.
    /// </summary>
    private IRangeFormatter Evaluate(IRangeFormatter left, IRangeFormatter[][] values, FormulaCell cell)
    {
        // This mirrors the overload above with the operands swapped, so the scalar stays the left
        // operand in each combination.
        if (values.Length == 1 && values[0].Length == 1)
        {
            return this.Evaluate(left, values[0][0], cell);
        }
        if (left != null)
        {
            left = left.Resolve(cell);
        }
        IRangeFormatter[][] result = new IRangeFormatter[values.Length][];
        for (int row = 0; row < result.Length; row++)
        {
            result[row] = new IRangeFormatter[values[row].Length];
            for (int column = 0; column < result[row].Length; column++)
            {
                result[row][column] = this.Evaluate(left, values[row][column], cell);
            }
        }
        return new ArrayConstant2(result);
    }
}
