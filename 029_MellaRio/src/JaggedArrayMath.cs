/*
 * Cell-by-cell helpers for jagged arrays, where each outer entry is a row array of boxed cells
 * such as doubles, strings, DateTime values or ErrorValue2 codes. Several binary operations first
 * bring both operands to a common shape with JaggedArrayUtil.MatchJaggedShapes, then pass each
 * pair of cells to an ApproximateMath routine and gather the results row by row. RegroupJagged
 * does the same kind of shape matching for a whole list of operands, broadcasting scalars and
 * padding short operands with an error code. Other members build text, boolean masks or absolute
 * values per cell, or count blank, numeric or non-null cells. Null rows are skipped, kept null, or
 * read as zeros or blanks, depending on the method, and the class holds no state apart from its
 * two error codes.
 */
#pragma warning disable

using System;
using System.Collections;

internal class JaggedArrayMath
{
    /// <summary>
    /// Error code written into cells that RegroupJagged adds when an operand is smaller than the
    /// common shape and cannot be broadcast.
    /// </summary>
    private const int PaddingErrorCode = 2;
    /// <summary>
    /// Error code returned by ConvertJagged when its input is neither a double[][] nor an
    /// object[][].
    /// </summary>
    private const int UnsupportedArgumentErrorCode = 8;

    /// <summary>
    /// Arrays of different lengths are unequal at once; otherwise the first differing byte ends the
    /// scan, so two empty arrays compare equal.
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
    /// Brings a list of operands to one common shape so later code can walk them cell by cell. The
    /// first pass finds the largest row count and row-0 width among the jagged entries, starting
    /// from 1 by 1, and notes whether any entry is a scalar or differs in size. If nothing differs,
    /// the input array itself is returned; otherwise a new array is built and each entry is
    /// expanded to rowCount by columnCount.
    /// </summary>
    internal static object[] RegroupJagged(object[] items)
    {
        int rowCount = 1;
        int columnCount = 1;
        // Stays true only while every non-null entry is jagged and matches the size of entry 0;
        // null entries never change it.
        bool sameShape = true;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == null)
            {
                continue;
            }
            if (!(items[i] is object[][]))
            {
                sameShape = false;
                continue;
            }
            object[][] matrix = (object[][])items[i];
            // Any later entry that raises the maximum or falls short of it breaks sameShape. Entry
            // 0 only sets the starting size, so with a null entry 0 the first jagged entry larger
            // than 1 by 1 also breaks it.
            if (matrix.Length > rowCount)
            {
                rowCount = matrix.Length;
                if (i != 0)
                {
                    sameShape = false;
                }
            }
            else if (i != 0 && matrix.Length < rowCount)
            {
                sameShape = false;
            }
            // The width comes from row 0 only, so rows of other lengths in the same entry do not
            // affect columnCount.
            if (matrix[0].Length > columnCount)
            {
                columnCount = matrix[0].Length;
                if (i != 0)
                {
                    sameShape = false;
                }
            }
            else if (i != 0 && matrix[0].Length < columnCount)
            {
                sameShape = false;
            }
        }
        // Example: entries {2x3, 2x3} return the input array unchanged, while {5.0, 2x3} go on to
        // be expanded.
        if (sameShape)
        {
            return items;
        }
        // Null entries stay null in result because the loop below skips them.
        object[] result = new object[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == null)
            {
                continue;
            }
            object[][] expanded = new object[rowCount][];
            // A scalar is broadcast to every cell; for {5.0, 2x3} the first entry becomes a 2x3
            // block filled with 5.0.
            if (!(items[i] is object[][]))
            {
                for (int row = 0; row < rowCount; row++)
                {
                    expanded[row] = new object[columnCount];
                    for (int col = 0; col < columnCount; col++)
                    {
                        expanded[row][col] = items[i];
                    }
                }
            }
            else
            {
                object[][] source = (object[][])items[i];
                int sourceRows = source.Length;
                int sourceColumns = source[0].Length;
                // A 1 by 1 operand is broadcast the same way as a scalar.
                if (sourceRows == 1 && sourceColumns == 1)
                {
                    for (int row = 0; row < rowCount; row++)
                    {
                        expanded[row] = new object[columnCount];
                        for (int col = 0; col < columnCount; col++)
                        {
                            expanded[row][col] = source[0][0];
                        }
                    }
                }
                else if (sourceRows == 1)
                {
                    // A single row is copied into every row, and columns past its width are
                    // padded; a 1x2 row [a, b] with a 3x3 target gives three rows [a, b, error].
                    for (int row = 0; row < rowCount; row++)
                    {
                        expanded[row] = new object[columnCount];
                        for (int col = 0; col < sourceColumns; col++)
                        {
                            expanded[row][col] = source[0][col];
                        }
                        for (int col = sourceColumns; col < columnCount; col++)
                        {
                            expanded[row][col] = (ErrorValue2)PaddingErrorCode;
                        }
                    }
                }
                else if (sourceColumns == 1)
                {
                    // A single column is spread across each row, and rows past its length become
                    // full rows of the error code.
                    for (int row = 0; row < rowCount; row++)
                    {
                        expanded[row] = new object[columnCount];
                        // A null source row inside the column leaves that expanded row as nulls
                        // rather than padding.
                        if (row >= sourceRows)
                        {
                            for (int col = 0; col < columnCount; col++)
                            {
                                expanded[row][col] = (ErrorValue2)PaddingErrorCode;
                            }
                        }
                        else if (source[row] != null)
                        {
                            for (int col = 0; col < columnCount; col++)
                            {
                                expanded[row][col] = source[row][0];
                            }
                        }
                    }
                }
                else if (sourceRows == rowCount && sourceColumns == columnCount)
                {
                    // An operand already at the target size is reused without copying, so result
                    // shares its rows with the input.
                    expanded = source;
                }
                else
                {
                    // Other shapes are copied cell by cell, with missing rows fully padded and
                    // columns from the row-0 width onward padded in every row.
                    for (int row = 0; row < rowCount; row++)
                    {
                        expanded[row] = new object[columnCount];
                        if (row >= sourceRows)
                        {
                            for (int col = 0; col < columnCount; col++)
                            {
                                expanded[row][col] = (ErrorValue2)PaddingErrorCode;
                            }
                            continue;
                        }
                        // A null source row keeps nulls in the columns up to the row-0 width, and
                        // only the columns beyond it get the error code.
                        if (source[row] != null)
                        {
                            for (int col = 0; col < source[row].Length; col++)
                            {
                                expanded[row][col] = source[row][col];
                            }
                        }
                        for (int col = sourceColumns; col < columnCount; col++)
                        {
                            expanded[row][col] = (ErrorValue2)PaddingErrorCode;
                        }
                    }
                }
            }
            // Every non-null entry ends up as an object[][] of rowCount rows, even when it started
            // as a scalar.
            result[i] = expanded;
        }
        return result;
    }

    /// <summary>
    /// Each result cell is ApproximateMath.AddValues of the two matched cells, with flag passed
    /// through. The column count is read from the first left row, or the first right row when that
    /// left row is null, and reused for every row. A null
    /// row on either side counts as zeros, 0.0 per cell.
    /// </summary>
    internal static object ApplyPairwiseWithFlag(Workbook2 workbook, object left, object right, bool flag)
    {
        // After shape matching, both operands are read as arrays of rows and walked with the same
        // index.
        JaggedArrayUtil.MatchJaggedShapes(ref left, ref right);
        object[] leftRows = (object[])left;
        object[] rightRows = (object[])right;
        object[][] result = new object[leftRows.Length][];
        int columns = 0;
        for (int i = 0; i < leftRows.Length; i++)
        {
            Array leftRow = (Array)leftRows[i];
            Array rightRow = (Array)rightRows[i];
            if (i == 0)
            {
                // The width is fixed once from row 0, so every result row has that width, and
                // longer later rows are cut to it.
                columns = (leftRow != null) ? leftRow.Length : ((rightRow != null) ? rightRow.Length : 0);
            }
            result[i] = new object[columns];
            for (int j = 0; j < columns; j++)
            {
                object leftValue = ((leftRow != null) ? leftRow.GetValue(j) : 0.0);
                object rightValue = ((rightRow != null) ? rightRow.GetValue(j) : 0.0);
                result[i][j] = ApproximateMath.AddValues(workbook, leftValue, rightValue, flag);
            }
        }
        return result;
    }

    /// <summary>
    /// Multiplies matching cells with ApproximateMath.MultiplyValues after the two operands are
    /// brought to the same shape. Each result row is as wide as the left row, and any cell with no
    /// partner, because the right row is null or shorter, becomes 0.0; for left [2, 3, 4] and right
    /// [5, 6] the row is [product, product, 0.0].
    /// </summary>
    internal static object ApplyPairwise(Workbook2 workbook, object left, object right)
    {
        JaggedArrayUtil.MatchJaggedShapes(ref left, ref right);
        object[] leftRows = (object[])left;
        object[] rightRows = (object[])right;
        object[][] result = new object[leftRows.Length][];
        for (int i = 0; i < leftRows.Length; i++)
        {
            Array leftRow = (Array)leftRows[i];
            Array rightRow = (Array)rightRows[i];
            result[i] = new object[leftRow.Length];
            for (int j = 0; j < leftRow.Length; j++)
            {
                if (rightRow != null && rightRow.Length > j)
                {
                    result[i][j] = ApproximateMath.MultiplyValues(workbook, leftRow.GetValue(j), rightRow.GetValue(j));
                    continue;
                }
                result[i][j] = 0.0;
            }
        }
        return result;
    }

    /// <summary>
    /// Divides each left cell by the matching right cell with ApproximateMath.DivideValues. The
    /// quotients are written into the left row arrays obtained after shape matching rather than
    /// into new rows, and the outer left array is returned, so anything still holding those rows
    /// sees the new values.
    /// </summary>
    internal static object UpdateInPlace(Workbook2 workbook, object left, object right)
    {
        JaggedArrayUtil.MatchJaggedShapes(ref left, ref right);
        object[] leftRows = (object[])left;
        object[] rightRows = (object[])right;
        for (int i = 0; i < leftRows.Length; i++)
        {
            Array leftRow = (Array)leftRows[i];
            Array rightRow = (Array)rightRows[i];
            for (int j = 0; j < leftRow.Length; j++)
            {
                leftRow.SetValue(ApproximateMath.DivideValues(workbook, leftRow.GetValue(j), rightRow.GetValue(j)), j);
            }
            leftRows[i] = leftRow;
        }
        return leftRows;
    }

    /// <summary>
    /// Raises each left cell to the matching right cell with ApproximateMath.PowerValues, returning
    /// new rows as wide as the left rows; the right rows are indexed over the same width.
    /// </summary>
    internal static object ApplyPairwiseJagged(Workbook2 workbook, object left, object right)
    {
        JaggedArrayUtil.MatchJaggedShapes(ref left, ref right);
        object[] leftRows = (object[])left;
        object[] rightRows = (object[])right;
        object[][] result = new object[leftRows.Length][];
        for (int i = 0; i < leftRows.Length; i++)
        {
            Array leftRow = (Array)leftRows[i];
            Array rightRow = (Array)rightRows[i];
            result[i] = new object[leftRow.Length];
            for (int j = 0; j < leftRow.Length; j++)
            {
                result[i][j] = ApproximateMath.PowerValues(workbook, leftRow.GetValue(j), rightRow.GetValue(j));
            }
        }
        return result;
    }

    /// <summary>
    /// Joins the text of matching entries of two arrays into a new jagged array with one row per
    /// left entry, reading the right array at the same index.
    /// </summary>
    internal static object ConcatenatePairStrings(Array left, Array right)
    {
        object[][] result = new object[left.Length][];
        for (int i = 0; i < left.Length; i++)
        {
            object item = left.GetValue(i);
            if (item == null)
            {
                // A null left entry gives a one-cell row holding only the text of the right entry.
                result[i] = new object[1]
                {
                    right.GetValue(i).ToString()
                };
            }
            else if (item is Array)
            {
                Array leftRow = (Array)item;
                Array rightRow = (Array)right.GetValue(i);
                // The row is sized from the right row, and the loop stops at the shorter of the
                // two rows. Each cell joins the matching cells of both rows, with nulls read as empty
                // text.
                result[i] = new object[rightRow.Length];
                for (int j = 0; j < leftRow.Length && j < rightRow.Length; j++)
                {
                    object first = leftRow.GetValue(j);
                    if (first == null)
                    {
                        first = "";
                    }
                    object second = rightRow.GetValue(j);
                    if (second == null)
                    {
                        second = "";
                    }
                    result[i][j] = first.ToString() + second.ToString();
                }
            }
            else
            {
                // A scalar left entry is joined with the right entry's text, or kept alone when
                // the right entry is null.
                object other = right.GetValue(i);
                if (other != null)
                {
                    result[i] = new object[1]
                    {
                        item.ToString() + other.ToString()
                    };
                }
                else
                {
                    result[i] = new object[1]
                    {
                        item.ToString()
                    };
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Joins each cell of each row with the text of value. A null row gives only the text of value,
    /// and a scalar entry is joined with the text of value.
    /// </summary>
    internal static object FormatWithValue(Array values, object value)
    {
        object[][] result = new object[values.Length][];
        for (int i = 0; i < values.Length; i++)
        {
            // Unlike ConcatenatePairStrings, the same value is joined to every cell, so each row
            // keeps its own width.
            object item = values.GetValue(i);
            if (item == null)
            {
                result[i] = new object[1]
                {
                    (value == null) ? "" : value.ToString()
                };
            }
            else if (item is Array)
            {
                Array row = (Array)item;
                result[i] = new object[row.Length];
                for (int j = 0; j < row.Length; j++)
                {
                    object first = row.GetValue(j);
                    if (first == null)
                    {
                        first = "";
                    }
                    object second = value;
                    if (second == null)
                    {
                        second = "";
                    }
                    result[i][j] = first.ToString() + second.ToString();
                }
            }
            else
            {
                result[i] = new object[1]
                {
                    item.ToString() + ((value == null) ? "" : value.ToString())
                };
            }
        }
        return result;
    }

    /// <summary>
    /// Compares values with ApproximateMath.ValuesEqual and keeps the jagged layout of whichever
    /// operand has one. Two scalars give a single result; two jagged arrays are compared cell by
    /// cell into a copy of the left one. A scalar and a jagged array compare the scalar with each
    /// cell.
    /// </summary>
    internal static object ApplyBinaryJagged(Workbook2 workbook, object left, object right)
    {
        if (!(left is object[][]) && !(right is object[][]))
        {
            return ApproximateMath.ValuesEqual(workbook, left, right);
        }
        if (left is object[][] && right is object[][])
        {
            object[][] rightRows = (object[][])right;
            object[][] copy = JaggedArrayUtil.CopyJaggedArray((object[][])left);
            // Null rows in the copy are skipped, and the right rows are indexed over the width of
            // each left row.
            for (int i = 0; i < copy.Length; i++)
            {
                object[] row = copy[i];
                if (row == null)
                {
                    continue;
                }
                object[] rightRow = rightRows[i];
                for (int j = 0; j < row.Length; j++)
                {
                    row[j] = ApproximateMath.ValuesEqual(workbook, row[j], rightRow[j]);
                }
            }
            return copy;
        }
        // After the swap the scalar is in left and the jagged array in right, so the scalar is
        // always passed first to ValuesEqual, whichever side it came from.
        if (left is object[][])
        {
            object swap = left;
            left = right;
            right = swap;
        }
        object[][] rows = (object[][])right;
        // This branch writes the results into the jagged operand's own rows and returns that
        // array; null rows and null cells are left as they are.
        for (int k = 0; k < rows.Length; k++)
        {
            object[] row = rows[k];
            if (row == null)
            {
                continue;
            }
            for (int l = 0; l < row.Length; l++)
            {
                if (row[l] == null)
                {
                    continue;
                }
                row[l] = ApproximateMath.ValuesEqual(workbook, left, row[l]);
            }
        }
        return rows;
    }

    /// <summary>
    /// Converts every cell to a boolean with ApproximateMath.ConvertToBoolean. Whether entry 0 is
    /// an array decides the layout: a jagged input keeps its rows, while a flat input becomes one
    /// single-cell row per entry.
    /// </summary>
    internal static object ApplyUnaryJagged(Workbook2 workbook, object values)
    {
        Array rows = (Array)values;
        object[][] result = new object[rows.Length][];
        object value = rows.GetValue(0);
        if (value is Array)
        {
            // Every row uses the width of row 0, and a null row becomes a row of true values of
            // that width.
            int length = ((Array)value).Length;
            for (int i = 0; i < rows.Length; i++)
            {
                result[i] = new object[length];
                value = rows.GetValue(i);
                if (value != null)
                {
                    Array row = (Array)value;
                    for (int j = 0; j < length; j++)
                    {
                        result[i][j] = ApproximateMath.ConvertToBoolean(workbook, row.GetValue(j));
                    }
                    continue;
                }
                for (int k = 0; k < length; k++)
                {
                    result[i][k] = true;
                }
            }
            return result;
        }
        // Flat input: [1.0, 0.0] becomes [[converted 1.0], [converted 0.0]].
        for (int n = 0; n < rows.Length; n++)
        {
            result[n] = new object[1]
            {
                ApproximateMath.ConvertToBoolean(workbook, rows.GetValue(n))
            };
        }
        return result;
    }

    /// <summary>
    /// Marks cells holding a double or a DateTime as true and all other cells as false. Null rows
    /// stay null in the result. Each row is sized to the wider of row 0 and the row itself.
    /// </summary>
    internal static object NonNullMask(object values)
    {
        Array rows = (Array)values;
        object[][] result = new object[rows.Length][];
        // Stays 0 when row 0 is null, so each later row then takes only its own length.
        int columns = 0;
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows.GetValue(i) == null)
            {
                continue;
            }
            Array row = (Array)rows.GetValue(i);
            if (i == 0)
            {
                columns = row.Length;
            }
            // Cells past the row's own length stay null rather than false.
            result[i] = new object[Math.Max(columns, row.Length)];
            for (int j = 0; j < row.Length; j++)
            {
                if (row.GetValue(j) == null)
                {
                    result[i][j] = false;
                    continue;
                }
                switch (Type.GetTypeCode(row.GetValue(j).GetType()))
                {
                case TypeCode.Double:
                case TypeCode.DateTime:
                    result[i][j] = true;
                    break;
                default:
                    result[i][j] = false;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the absolute value of each cell. For object rows, the first error value returned by
    /// GetMagnitude is returned alone instead of an array. For double rows, every row is sized to
    /// the wider of row 0 and the row itself.
    /// </summary>
    internal static object AbsoluteValues(Workbook2 workbook, object values)
    {
        // Any input that is not a double[][] is walked as rows of boxed cells, and null rows stay
        // null.
        if (!(values is double[][]))
        {
            Array rows = (Array)values;
            object[][] result = new object[rows.Length][];
            for (int i = 0; i < rows.Length; i++)
            {
                object value = rows.GetValue(i);
                if (value == null)
                {
                    continue;
                }
                Array row = (Array)value;
                result[i] = new object[row.Length];
                for (int j = 0; j < row.Length; j++)
                {
                    // GetMagnitude is given the document setting from workbook.Document().xip()
                    // along with the cell.
                    object magnitude = ApproximateMath.GetMagnitude(row.GetValue(j), workbook.Document().xip());
                    if (magnitude is ErrorValue2)
                    {
                        return magnitude;
                    }
                    result[i][j] = magnitude;
                }
            }
            return result;
        }
        double[][] numbers = (double[][])values;
        // The width of row 0, or 0 when row 0 is null, sets the minimum row length for the double
        // path.
        int columns = (numbers[0] == null) ? 0 : numbers[0].Length;
        object[][] absolute = new object[numbers.Length][];
        for (int k = 0; k < numbers.Length; k++)
        {
            if (numbers[k] == null)
            {
                continue;
            }
            // Cells past the row's own length stay null in the object result.
            absolute[k] = new object[Math.Max(columns, numbers[k].Length)];
            for (int l = 0; l < numbers[k].Length; l++)
            {
                absolute[k][l] = Math.Abs(numbers[k][l]);
            }
        }
        return absolute;
    }

    /// <summary>
    /// Only the outer length and the length of row 0 are compared; other rows are not checked, so
    /// ragged arrays can count as the same shape.
    /// </summary>
    internal static bool SameShape(Array first, Array second)
    {
        if (first.Length != second.Length)
        {
            return false;
        }
        Array firstRow = (Array)first.GetValue(0);
        Array secondRow = (Array)second.GetValue(0);
        return firstRow.Length == secondRow.Length;
    }

    /// <summary>
    /// Collects the numeric pairs of two same-shaped jagged arrays into the two lists, converting
    /// DateTime cells to serial numbers with FormatDetector.ToSerialDate. Each accepted pair adds
    /// one item to each list, so the lists stay aligned by index. Returns the first error cell met,
    /// or null when the walk finishes.
    /// </summary>
    internal static object CollectPairs(Workbook2 workbook, Array left, Array right, ArrayList leftValues, ArrayList rightValues)
    {
        // Every row is walked over the width of left row 0, and the right rows are read at the
        // same positions.
        int columns = ((Array)left.GetValue(0)).Length;
        for (int i = 0; i < left.Length; i++)
        {
            Array leftRow = (Array)left.GetValue(i);
            Array rightRow = (Array)right.GetValue(i);
            for (int j = 0; j < columns; j++)
            {
                object value = leftRow.GetValue(j);
                object value2 = rightRow.GetValue(j);
                // A cell with a null partner is dropped, together with its partner, before any
                // error check.
                if (value == null || value2 == null)
                {
                    continue;
                }
                // The left error is checked before the right one, and pairs added before the error
                // stay in the lists.
                if (value is ErrorValue2)
                {
                    return value;
                }
                if (value2 is ErrorValue2)
                {
                    return value2;
                }
                // Only double and DateTime pairs are kept; a pair with text or a boolean on either
                // side is skipped. For left [1.0, "a", date] and right [2.0, 3.0, 4.0], leftValues
                // gets [1.0, serial of date] and rightValues gets [2.0, 4.0].
                switch (Type.GetTypeCode(value.GetType()))
                {
                case TypeCode.Double:
                    switch (Type.GetTypeCode(value2.GetType()))
                    {
                    case TypeCode.Double:
                        leftValues.Add(value);
                        rightValues.Add(value2);
                        break;
                    case TypeCode.DateTime:
                        leftValues.Add(value);
                        rightValues.Add(FormatDetector.ToSerialDate((DateTime)value2, workbook.Document().xip()));
                        break;
                    }
                    break;
                case TypeCode.DateTime:
                    switch (Type.GetTypeCode(value2.GetType()))
                    {
                    case TypeCode.Double:
                        leftValues.Add(FormatDetector.ToSerialDate((DateTime)value, workbook.Document().xip()));
                        rightValues.Add(value2);
                        break;
                    case TypeCode.DateTime:
                        leftValues.Add(FormatDetector.ToSerialDate((DateTime)value, workbook.Document().xip()));
                        rightValues.Add(FormatDetector.ToSerialDate((DateTime)value2, workbook.Document().xip()));
                        break;
                    }
                    break;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Counts blank cells, meaning null cells and empty strings. A null row counts as the full
    /// width of row 0; for rows [[null, "", 1.0], null] the count is 2 + 3 = 5.
    /// </summary>
    internal static int CountElements(object values)
    {
        int count = 0;
        Array rows = (Array)values;
        Array row = (Array)rows.GetValue(0);
        int columns = row.Length;
        for (int i = 0; i < rows.Length; i++)
        {
            row = (Array)rows.GetValue(i);
            if (row == null)
            {
                count += columns;
                continue;
            }
            for (int j = 0; j < row.Length; j++)
            {
                object cell = row.GetValue(j);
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
    /// Counts cells holding a double, both inside row arrays and as direct entries of the outer
    /// array; any other type is not counted.
    /// </summary>
    internal static int CountNumericElements(object values)
    {
        int count = 0;
        Array rows = (Array)values;
        for (int i = 0; i < rows.Length; i++)
        {
            object item = rows.GetValue(i);
            if (item is Array)
            {
                Array row = (Array)item;
                for (int j = 0; j < row.Length; j++)
                {
                    if (row.GetValue(j) is double)
                    {
                        count++;
                    }
                }
                continue;
            }
            if (item is double)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Passes every cell through FormulaHelper.ToFlooredNumber with the given flag. Both double[][]
    /// and object[][] inputs give an object[][] whose null rows stay null.
    /// </summary>
    internal static object ConvertJagged(object values, bool flag)
    {
        if (values is double[][])
        {
            double[][] numbers = (double[][])values;
            object[][] result = new object[numbers.Length][];
            for (int i = 0; i < numbers.Length; i++)
            {
                if (numbers[i] == null)
                {
                    continue;
                }
                result[i] = new object[numbers[i].Length];
                for (int j = 0; j < numbers[i].Length; j++)
                {
                    // The double is boxed so both input kinds reach the same object overload.
                    result[i][j] = FormulaHelper.ToFlooredNumber((object)numbers[i][j], flag);
                }
            }
            return result;
        }
        if (values is object[][])
        {
            object[][] items = (object[][])values;
            object[][] converted = new object[items.Length][];
            for (int k = 0; k < items.Length; k++)
            {
                if (items[k] == null)
                {
                    continue;
                }
                converted[k] = new object[items[k].Length];
                for (int l = 0; l < items[k].Length; l++)
                {
                    converted[k][l] = FormulaHelper.ToFlooredNumber(items[k][l], flag);
                }
            }
            return converted;
        }
        return (ErrorValue2)UnsupportedArgumentErrorCode;
    }

    /// <summary>
    /// Counts every non-null cell inside row arrays, whatever its type, but only doubles among the
    /// direct entries; a non-array input gives 0.
    /// </summary>
    internal static int CountArrayElements(object values)
    {
        int count = 0;
        if (!(values is Array))
        {
            return count;
        }
        Array rows = (Array)values;
        for (int i = 0; i < rows.Length; i++)
        {
            object value = rows.GetValue(i);
            if (value is Array)
            {
                Array row = (Array)value;
                for (int j = 0; j < row.Length; j++)
                {
                    if (row.GetValue(j) != null)
                    {
                        count++;
                    }
                }
                continue;
            }
            if (value is double)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Applies one of three ApproximateMath routines to each cell with the same operand, chosen by
    /// operation: -1 for RoundToSignificantDigits, 0 for RaiseToInteger, 1 for
    /// RoundToSignificantDigitsSafe.
    /// </summary>
    internal static object ApplyOperatorJagged(object[][] values, object operand, Workbook2 workbook, int operation)
    {
        object[][] result = new object[values.Length][];
        // Every row is walked over the width of row 0.
        int columns = values[0].Length;
        for (int i = 0; i < values.Length; i++)
        {
            result[i] = new object[columns];
            for (int j = 0; j < columns; j++)
            {
                // An operation value outside -1 to 1 leaves every result cell null.
                switch (operation)
                {
                case -1:
                    result[i][j] = ApproximateMath.RoundToSignificantDigits(values[i][j], operand, workbook);
                    break;
                case 0:
                    result[i][j] = ApproximateMath.RaiseToInteger(values[i][j], operand, workbook);
                    break;
                case 1:
                    result[i][j] = ApproximateMath.RoundToSignificantDigitsSafe(values[i][j], operand, workbook);
                    break;
                }
            }
        }
        return result;
    }
}
