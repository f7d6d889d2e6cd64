/*
 * Reshapes and combines jagged grids (arrays of row arrays) and scalars, working cell by cell.
 * BuildJaggedGrid brings a list of scalars and grids to one common size, filling gaps with
 * ErrorValue3.NotAvailable. The Apply methods let ArrayHelper.wug align two operands first, then
 * pass matching cells to a BinaryOperators method. Other methods turn grids into joined text,
 * boolean masks, converted values or paired numeric lists, or count cells of a given kind. No
 * state is shared between calls, but ApplyPairwiseInto and ApplyRecursive write into the arrays
 * they are given rather than building new ones.
 */
using System;
using System.Collections;

internal class ArrayOperations
{
    /// <summary>
    /// Returns false as soon as the lengths differ or a byte differs, so two empty arrays are
    /// equal.
    /// </summary>
    internal static bool BytesEqual(byte[] first, byte[] second)
    {
        if (first.Length != second.Length)
        {
            return false;
        }
        for (int i = 0; i < first.Length; i++)
        {
            if (first[i] != second[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Brings every non-null entry to one rowCount by columnCount grid, where each size is the
    /// largest found among the grid entries. Example: {5.0, [[a],[b]], [[x,y,z]]} gives a 2 by 3
    /// target, and returns {all 5.0, [[a,a,a],[b,b,b]], [[x,y,z],[x,y,z]]}.
    /// </summary>
    internal static object[] BuildJaggedGrid(object[] values)
    {
        // Both sizes start at 1, so a list holding only scalars and nulls yields 1 by 1 grids.
        int rowCount = 1;
        int columnCount = 1;
        // Stays true only while no scalar is present and no range after index 0 differs from the
        // target size. In that case the input array is returned as it is, with no copying.
        bool unchanged = true;
        // First pass: finds the target size and decides whether any entry needs rebuilding.
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] == null)
            {
                continue;
            }
            // A scalar must become a grid, so its presence forces the rebuilding pass.
            if (!(values[i] is object[][]))
            {
                unchanged = false;
                continue;
            }
            object[][] grid = (object[][])values[i];
            // Index 0 may set the target size without forcing a rebuild. A later grid forces one
            // whenever its size differs from the largest size seen so far.
            if (grid.Length > rowCount)
            {
                rowCount = grid.Length;
                if (i != 0)
                {
                    unchanged = false;
                }
            }
            else if (i != 0 && grid.Length < rowCount)
            {
                unchanged = false;
            }
            // Width is read from row 0 of each grid only, so every grid entry needs a non-null row
            // 0.
            if (grid[0].Length > columnCount)
            {
                columnCount = grid[0].Length;
                if (i != 0)
                {
                    unchanged = false;
                }
            }
            else if (i != 0 && grid[0].Length < columnCount)
            {
                unchanged = false;
            }
        }
        if (unchanged)
        {
            return values;
        }
        // Second pass: null entries stay null in the result; every other entry becomes a grid of
        // the target size.
        object[] result = new object[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] == null)
            {
                continue;
            }
            object[][] expanded = new object[rowCount][];
            if (!(values[i] is object[][]))
            {
                // A scalar is repeated into every cell.
                for (int row = 0; row < rowCount; row++)
                {
                    expanded[row] = new object[columnCount];
                    for (int column = 0; column < columnCount; column++)
                    {
                        expanded[row][column] = values[i];
                    }
                }
            }
            else
            {
                object[][] source = (object[][])values[i];
                int sourceRows = source.Length;
                int sourceColumns = source[0].Length;
                // A 1 by 1 grid is treated like a scalar and its single value fills every cell.
                if (sourceRows == 1 && sourceColumns == 1)
                {
                    for (int row = 0; row < rowCount; row++)
                    {
                        expanded[row] = new object[columnCount];
                        for (int column = 0; column < columnCount; column++)
                        {
                            expanded[row][column] = source[0][0];
                        }
                    }
                }
                else if (sourceRows == 1)
                {
                    // A single row is repeated down every target row. Columns beyond its width get
                    // NotAvailable.
                    for (int row = 0; row < rowCount; row++)
                    {
                        expanded[row] = new object[columnCount];
                        for (int column = 0; column < sourceColumns; column++)
                        {
                            expanded[row][column] = source[0][column];
                        }
                        for (int column = sourceColumns; column < columnCount; column++)
                        {
                            expanded[row][column] = ErrorValue3.NotAvailable;
                        }
                    }
                }
                else if (sourceColumns == 1)
                {
                    // A single column is repeated across every target column. Target rows past its
                    // end get NotAvailable, and a null source row leaves that target row allocated
                    // but full of nulls.
                    for (int row = 0; row < rowCount; row++)
                    {
                        expanded[row] = new object[columnCount];
                        if (row >= sourceRows)
                        {
                            for (int column = 0; column < columnCount; column++)
                            {
                                expanded[row][column] = ErrorValue3.NotAvailable;
                            }
                        }
                        else if (source[row] != null)
                        {
                            for (int column = 0; column < columnCount; column++)
                            {
                                expanded[row][column] = source[row][0];
                            }
                        }
                    }
                }
                else if (sourceRows == rowCount && sourceColumns == columnCount)
                {
                    // A grid that already has the target size is put into the result as the same
                    // array, not a copy.
                    expanded = source;
                }
                else
                {
                    // Any other shape is copied row by row. Missing rows become NotAvailable rows,
                    // and missing columns are padded with NotAvailable.
                    for (int row = 0; row < rowCount; row++)
                    {
                        expanded[row] = new object[columnCount];
                        if (row >= sourceRows)
                        {
                            for (int column = 0; column < columnCount; column++)
                            {
                                expanded[row][column] = ErrorValue3.NotAvailable;
                            }
                            continue;
                        }
                        if (source[row] != null)
                        {
                            for (int column = 0; column < source[row].Length; column++)
                            {
                                expanded[row][column] = source[row][column];
                            }
                        }
                        // Padding starts at the width of row 0, so a row shorter than row 0 keeps
                        // nulls between its own end and that point.
                        for (int column = sourceColumns; column < columnCount; column++)
                        {
                            expanded[row][column] = ErrorValue3.NotAvailable;
                        }
                    }
                }
            }
            result[i] = expanded;
        }
        return result;
    }

    /// <summary>
    /// After alignment, builds a new grid of BinaryOperators.aoxr results, passing flag through.
    /// Every output row takes the width of row 0 of the left operand. A null row on either side
    /// supplies 0.0 for each of its cells.
    /// </summary>
    internal static object ApplyElementwise(EvaluationContext context, object left, object right, bool flag)
    {
        // wug may replace either operand, so the casts below apply to its output. The right rows
        // are indexed by the left row count.
        ArrayHelper.wug(ref left, ref right);
        object[] leftRows = (object[])left;
        object[] rightRows = (object[])right;
        object[][] result = new object[leftRows.Length][];
        int length = 0;
        for (int row = 0; row < leftRows.Length; row++)
        {
            Array leftRow = (Array)leftRows[row];
            Array rightRow = (Array)rightRows[row];
            if (row == 0)
            {
                length = leftRow.Length;
            }
            result[row] = new object[length];
            for (int column = 0; column < length; column++)
            {
                result[row][column] = BinaryOperators.aoxr(context, (leftRow == null) ? (object)0.0 : leftRow.GetValue(column), (rightRow == null) ? (object)0.0 : rightRow.GetValue(column), flag);
            }
        }
        return result;
    }

    /// <summary>
    /// Builds a new grid from BinaryOperators.aoxs on matching cells. Each row's width comes from
    /// that row of the left operand, and neither row may be null.
    /// </summary>
    internal static object ApplyPairwiseArrays(EvaluationContext context, object left, object right)
    {
        ArrayHelper.wug(ref left, ref right);
        object[] leftRows = (object[])left;
        object[] rightRows = (object[])right;
        object[][] result = new object[leftRows.Length][];
        for (int row = 0; row < leftRows.Length; row++)
        {
            Array leftRow = (Array)leftRows[row];
            Array rightRow = (Array)rightRows[row];
            result[row] = new object[leftRow.Length];
            for (int column = 0; column < leftRow.Length; column++)
            {
                result[row][column] = BinaryOperators.aoxs(context, leftRow.GetValue(column), rightRow.GetValue(column));
            }
        }
        return result;
    }

    /// <summary>
    /// Unlike the other Apply methods, this allocates no new grid. Each cell of the left rows (as
    /// left after wug) is overwritten with the aoxt result, and the same outer array is returned.
    /// </summary>
    internal static object ApplyPairwiseInto(EvaluationContext context, object left, object right)
    {
        ArrayHelper.wug(ref left, ref right);
        object[] leftRows = (object[])left;
        object[] rightRows = (object[])right;
        for (int row = 0; row < leftRows.Length; row++)
        {
            Array leftRow = (Array)leftRows[row];
            Array rightRow = (Array)rightRows[row];
            for (int column = 0; column < leftRow.Length; column++)
            {
                leftRow.SetValue(BinaryOperators.aoxt(context, leftRow.GetValue(column), rightRow.GetValue(column)), column);
            }
            leftRows[row] = leftRow;
        }
        return leftRows;
    }

    /// <summary>
    /// Same walk as ApplyPairwiseArrays, but each cell comes from the three-argument
    /// BinaryOperators.aoxr.
    /// </summary>
    internal static object ApplyPairwiseChecked(EvaluationContext context, object left, object right)
    {
        ArrayHelper.wug(ref left, ref right);
        object[] leftRows = (object[])left;
        object[] rightRows = (object[])right;
        object[][] result = new object[leftRows.Length][];
        for (int row = 0; row < leftRows.Length; row++)
        {
            Array leftRow = (Array)leftRows[row];
            Array rightRow = (Array)rightRows[row];
            result[row] = new object[leftRow.Length];
            for (int column = 0; column < leftRow.Length; column++)
            {
                result[row][column] = BinaryOperators.aoxr(context, leftRow.GetValue(column), rightRow.GetValue(column));
            }
        }
        return result;
    }

    /// <summary>
    /// Joins paired items as text. For nested arrays each output cell joins the matching elements
    /// of both inner arrays.
    /// </summary>
    internal static object DescribePairs(Array first, Array second)
    {
        // One output row per item. A scalar pair gives a one-cell row, and a nested pair gives one
        // cell per inner element. Example: first {"a", null}, second {"b", "c"} gives {{"ab"},
        // {"c"}}.
        object[][] result = new object[first.Length][];
        for (int i = 0; i < first.Length; i++)
        {
            object item = first.GetValue(i);
            if (item == null)
            {
                result[i] = new object[] { second.GetValue(i).ToString() };
            }
            else if (!(item is Array))
            {
                object other = second.GetValue(i);
                if (other != null)
                {
                    result[i] = new object[] { item.ToString() + other.ToString() };
                }
                else
                {
                    result[i] = new object[] { item.ToString() };
                }
            }
            else
            {
                Array firstItems = (Array)item;
                Array secondItems = (Array)second.GetValue(i);
                // The row is sized by the second inner array but filled by walking the first, so
                // the second must be at least as long.
                result[i] = new object[secondItems.Length];
                for (int index = 0; index < firstItems.Length; index++)
                {
                    object firstValue = firstItems.GetValue(index);
                    // Null inner elements join as empty text, so a null next to "x" gives "x".
                    if (firstValue == null)
                    {
                        firstValue = "";
                    }
                    object secondValue = secondItems.GetValue(index);
                    if (secondValue == null)
                    {
                        secondValue = "";
                    }
                    result[i][index] = firstValue.ToString() + secondValue.ToString();
                }
            }
        }
        return result;
    }

    /// <summary>
    /// A null item gives just the value's text, and a non-null scalar item is joined with the
    /// value. Inner arrays join each of their elements with the value.
    /// </summary>
    internal static object DescribeWithValue(Array items, object value)
    {
        // Example: items {"x", {"p", null}} with value 3 gives {{"x3"}, {"p3", "3"}}.
        object[][] result = new object[items.Length][];
        for (int i = 0; i < items.Length; i++)
        {
            object item = items.GetValue(i);
            if (item == null)
            {
                result[i] = new object[] { value.ToString() };
            }
            else if (item is Array)
            {
                Array inner = (Array)item;
                result[i] = new object[inner.Length];
                for (int index = 0; index < inner.Length; index++)
                {
                    object first = inner.GetValue(index);
                    // Null inner elements and a null value both count as empty text here. A null
                    // value with a null item, though, goes through the ToString call above.
                    if (first == null)
                    {
                        first = "";
                    }
                    object second = value;
                    if (second == null)
                    {
                        second = "";
                    }
                    result[i][index] = first.ToString() + second.ToString();
                }
            }
            else
            {
                result[i] = new object[] { item.ToString() + ((value == null) ? "" : value.ToString()) };
            }
        }
        return result;
    }

    /// <summary>
    /// Applies BinaryOperators.aoxq to two scalars, to two grids cell by cell, or to a scalar and
    /// every cell of a grid. Grid results are written into an existing grid and returned, not
    /// copied.
    /// </summary>
    internal static object ApplyRecursive(EvaluationContext context, object left, object right)
    {
        if (!(left is object[][]) && !(right is object[][]))
        {
            return BinaryOperators.aoxq(context, left, right);
        }
        if (left is object[][])
        {
            if (right is object[][])
            {
                object[][] rightGrid = (object[][])right;
                // Only the left grid goes through wug. Its cells are then overwritten in place,
                // and right rows are read at the same indexes.
                object[][] leftGrid = ArrayHelper.wug((object[][])left);
                for (int row = 0; row < leftGrid.Length; row++)
                {
                    object[] leftRow = leftGrid[row];
                    if (leftRow == null)
                    {
                        continue;
                    }
                    object[] rightRow = rightGrid[row];
                    for (int column = 0; column < leftRow.Length; column++)
                    {
                        leftRow[column] = BinaryOperators.aoxq(context, leftRow[column], rightRow[column]);
                    }
                }
                return leftGrid;
            }
            // When only the left side is a grid, the operands are swapped so the grid is always in
            // right. The scalar is then passed to aoxq as the first operand, whichever side it
            // came from.
            object swap = left;
            left = right;
            right = swap;
        }
        object[][] grid = (object[][])right;
        for (int row = 0; row < grid.Length; row++)
        {
            object[] cells = grid[row];
            if (cells == null)
            {
                continue;
            }
            for (int column = 0; column < cells.Length; column++)
            {
                object cell = cells[column];
                // Null cells stay null, so the scalar is only combined with cells that have a
                // value.
                if (cell != null)
                {
                    cells[column] = BinaryOperators.aoxq(context, left, cell);
                }
            }
        }
        return grid;
    }

    /// <summary>
    /// Row 0 decides the layout. If it is not an array, each top-level value becomes a one-cell row
    /// holding its aoxr conversion. Otherwise every row is read to the width of row 0.
    /// </summary>
    internal static object ConvertJaggedValues(EvaluationContext context, object values)
    {
        Array rows = (Array)values;
        object[][] result = new object[rows.Length][];
        object first = rows.GetValue(0);
        if (!(first is Array))
        {
            for (int index = 0; index < rows.Length; index++)
            {
                result[index] = new object[1];
                result[index][0] = BinaryOperators.aoxr(context, rows.GetValue(index));
            }
            return result;
        }
        int length = ((Array)first).Length;
        for (int i = 0; i < rows.Length; i++)
        {
            result[i] = new object[length];
            object row = rows.GetValue(i);
            if (row != null)
            {
                Array cells = (Array)row;
                for (int j = 0; j < length; j++)
                {
                    result[i][j] = BinaryOperators.aoxr(context, cells.GetValue(j));
                }
            }
            else
            {
                // A null row becomes a full-width row of true rather than staying null.
                for (int j = 0; j < length; j++)
                {
                    result[i][j] = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Marks double and DateTime cells true and everything else false, including null cells. A null
    /// row stays null, and each row is sized to the wider of row 0 and the row itself.
    /// </summary>
    internal static object BuildBooleanMask(object values)
    {
        Array rows = (Array)values;
        object[][] result = new object[rows.Length][];
        int length = 0;
        for (int index = 0; index < rows.Length; index++)
        {
            if (rows.GetValue(index) == null)
            {
                continue;
            }
            // A non-array row is treated as a one-cell row.
            Array cells = rows.GetValue(index) as Array ?? new object[] { rows.GetValue(index) };
            // The width is only set when row 0 is non-null, so a null row 0 leaves it at 0 and
            // each row keeps its own width. Example: row 0 of width 3 and row 1 of width 1 give a
            // row 1 of length 3 with cells 1 and 2 left null.
            if (index == 0)
            {
                length = cells.Length;
            }
            result[index] = new object[Math.Max(length, cells.Length)];
            for (int j = 0; j < cells.Length; j++)
            {
                if (cells.GetValue(j) == null)
                {
                    result[index][j] = false;
                    continue;
                }
                switch (Type.GetTypeCode(cells.GetValue(j).GetType()))
                {
                    case TypeCode.Double:
                    case TypeCode.DateTime:
                        result[index][j] = true;
                        break;
                    default:
                        result[index][j] = false;
                        break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The fast path sizes each row to the wider of row 0 and the row itself. On the general
    /// path the first error value returned by the conversion ends the call and is returned in place
    /// of the grid.
    /// </summary>
    internal static object AbsoluteJagged(EvaluationContext context, object values)
    {
        object[][] result = null;
        // Fast path for a double[][] input: takes Math.Abs of each value. Cells past a row's own
        // length stay null, and a null row stays null.
        if (values is double[][])
        {
            double[][] numbers = (double[][])values;
            int length = (numbers[0] == null) ? 0 : numbers[0].Length;
            result = new object[numbers.Length][];
            for (int i = 0; i < numbers.Length; i++)
            {
                if (numbers[i] == null)
                {
                    continue;
                }
                result[i] = new object[Math.Max(length, numbers[i].Length)];
                for (int index = 0; index < numbers[i].Length; index++)
                {
                    result[i][index] = Math.Abs(numbers[i][index]);
                }
            }
            return result;
        }
        // General path: each cell is converted with BinaryOperators.aoxr using
        // context.ahgo().abzi(). The partly built grid is dropped when an error value comes back.
        Array rows = (Array)values;
        result = new object[rows.Length][];
        for (int i = 0; i < rows.Length; i++)
        {
            object row = rows.GetValue(i);
            if (row == null)
            {
                continue;
            }
            Array cells = (Array)row;
            result[i] = new object[cells.Length];
            for (int j = 0; j < cells.Length; j++)
            {
                object converted = BinaryOperators.aoxr(cells.GetValue(j), context.ahgo().abzi());
                if (converted is ErrorValue3)
                {
                    return converted;
                }
                result[i][j] = converted;
            }
        }
        return result;
    }

    /// <summary>
    /// Compares only the outer lengths and the widths of row 0. Example: two 2-row grids whose row
    /// 0 both have 3 cells count as the same shape even if their row 1 widths differ.
    /// </summary>
    internal static bool HasSameShape(Array first, Array second)
    {
        if (first.Length != second.Length)
        {
            return false;
        }
        Array firstRow = (Array)first.GetValue(0);
        Array secondRow = (Array)second.GetValue(0);
        if (firstRow.Length == secondRow.Length)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks both grids in row-major order up to the width of row 0 and appends usable cell pairs
    /// to the two lists together, so equal indexes in the lists always form a pair. Returns null on
    /// success.
    /// </summary>
    internal static object CollectPairs(EvaluationContext context, Array first, Array second, ArrayList firstValues, ArrayList secondValues)
    {
        int length = ((Array)first.GetValue(0)).Length;
        for (int row = 0; row < first.Length; row++)
        {
            Array firstRow = (Array)first.GetValue(row);
            Array secondRow = (Array)second.GetValue(row);
            for (int column = 0; column < length; column++)
            {
                object firstValue = firstRow.GetValue(column);
                object secondValue = secondRow.GetValue(column);
                // A pair is skipped entirely when either side is null, so neither list gains an
                // unmatched entry.
                if (firstValue == null || secondValue == null)
                {
                    continue;
                }
                // The first error value found in scan order is returned, checking the first grid's
                // cell before the second's. The lists keep whatever was already added.
                if (firstValue is ErrorValue3)
                {
                    return firstValue;
                }
                if (secondValue is ErrorValue3)
                {
                    return secondValue;
                }
                // Only double and DateTime cells are collected; DateTime values are converted with
                // DateConverter.anfe first. Any other type combination, such as text or booleans,
                // is skipped silently.
                TypeCode firstType = Type.GetTypeCode(firstValue.GetType());
                if (firstType == TypeCode.Double)
                {
                    TypeCode secondType = Type.GetTypeCode(secondValue.GetType());
                    if (secondType == TypeCode.Double)
                    {
                        firstValues.Add(firstValue);
                        secondValues.Add(secondValue);
                    }
                    else if (secondType == TypeCode.DateTime)
                    {
                        firstValues.Add(firstValue);
                        secondValues.Add(DateConverter.anfe((DateTime)secondValue, context.ahgo().abzi()));
                    }
                }
                else if (firstType == TypeCode.DateTime)
                {
                    TypeCode secondType = Type.GetTypeCode(secondValue.GetType());
                    if (secondType == TypeCode.Double)
                    {
                        firstValues.Add(DateConverter.anfe((DateTime)firstValue, context.ahgo().abzi()));
                        secondValues.Add(secondValue);
                    }
                    else if (secondType == TypeCode.DateTime)
                    {
                        firstValues.Add(DateConverter.anfe((DateTime)firstValue, context.ahgo().abzi()));
                        secondValues.Add(DateConverter.anfe((DateTime)secondValue, context.ahgo().abzi()));
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Counts empty cells: null cells, empty strings, and every cell of a null row, counted at the
    /// width of row 0. Example: {{1, ""}, null, {null, 2}} gives 1 + 2 + 1 = 4.
    /// </summary>
    internal static int CountLeaves(object values)
    {
        int count = 0;
        Array rows = (Array)values;
        // Row 0 must be a non-null array, since its width is used for every null row.
        Array cells = (Array)rows.GetValue(0);
        int length = cells.Length;
        for (int index = 0; index < rows.Length; index++)
        {
            cells = (Array)rows.GetValue(index);
            if (cells == null)
            {
                count += length;
                continue;
            }
            for (int j = 0; j < cells.Length; j++)
            {
                object cell = cells.GetValue(j);
                if (cell == null)
                {
                    count++;
                }
                else if (cell is string && ((string)cell).Length == 0)
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Counts double values at the top level and one level inside nested arrays. DateTime and
    /// numeric text are not counted.
    /// </summary>
    internal static int CountNumericLeaves(object values)
    {
        int count = 0;
        Array items = (Array)values;
        for (int index = 0; index < items.Length; index++)
        {
            object item = items.GetValue(index);
            if (item is Array)
            {
                Array inner = (Array)item;
                for (int j = 0; j < inner.Length; j++)
                {
                    if (inner.GetValue(j) is double)
                    {
                        count++;
                    }
                }
            }
            else if (item is double)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Converts each cell with ValueConverter.lhk, passing flag through, and keeps the jagged
    /// layout. Null rows stay null.
    /// </summary>
    internal static object ConvertElements(object values, bool flag)
    {
        object[][] result = null;
        if (values is double[][])
        {
            double[][] numbers = (double[][])values;
            result = new object[numbers.Length][];
            for (int i = 0; i < numbers.Length; i++)
            {
                if (numbers[i] == null)
                {
                    continue;
                }
                result[i] = new object[numbers[i].Length];
                for (int index = 0; index < numbers[i].Length; index++)
                {
                    result[i][index] = ValueConverter.lhk((object)numbers[i][index], flag);
                }
            }
            return result;
        }
        // Any input that is neither double[][] nor object[][] yields ErrorValue3.Value instead of
        // a grid.
        if (!(values is object[][]))
        {
            return ErrorValue3.Value;
        }
        object[][] source = (object[][])values;
        result = new object[source.Length][];
        for (int j = 0; j < source.Length; j++)
        {
            if (source[j] == null)
            {
                continue;
            }
            result[j] = new object[source[j].Length];
            for (int index = 0; index < source[j].Length; index++)
            {
                result[j][index] = ValueConverter.lhk(source[j][index], flag);
            }
        }
        return result;
    }

    /// <summary>
    /// A non-array input counts as 0. Inside nested arrays every non-null element counts whatever
    /// its type, while at the top level only doubles count. Example: {"a", {"b", null, 1.0}} gives
    /// 2.
    /// </summary>
    internal static int CountElements(object values)
    {
        int count = 0;
        if (!(values is Array))
        {
            return count;
        }
        Array items = (Array)values;
        for (int index = 0; index < items.Length; index++)
        {
            object item = items.GetValue(index);
            if (item is Array)
            {
                Array inner = (Array)item;
                for (int j = 0; j < inner.Length; j++)
                {
                    if (inner.GetValue(j) != null)
                    {
                        count++;
                    }
                }
            }
            else if (item is double)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Combines every cell with one operand using the BinaryOperators method picked by mode: -1 for
    /// aoxt, 0 for aoxq and 1 for aoxr. Any other mode leaves every cell null. Every row is read to
    /// the width of row 0, so each row must be at least that long.
    /// </summary>
    internal static object ApplyRowOperation(object[][] values, object operand, EvaluationContext context, int mode)
    {
        object[][] result = new object[values.Length][];
        int length = values[0].Length;
        for (int index = 0; index < values.Length; index++)
        {
            result[index] = new object[length];
            for (int column = 0; column < length; column++)
            {
                switch (mode)
                {
                    case -1:
                        result[index][column] = BinaryOperators.aoxt(values[index][column], operand, context);
                        break;

                    case 0:
                        result[index][column] = BinaryOperators.aoxq(values[index][column], operand, context);
                        break;

                    case 1:
                        result[index][column] = BinaryOperators.aoxr(values[index][column], operand, context);
                        break;
                }
            }
        }
        return result;
    }
}
