/*
 * Broadcasts two operands, each a jagged two-dimensional array or a single value, to one common
 * row-and-column shape. MatchJaggedShapes shallow-copies jagged inputs and expands a non-array
 * operand into a grid of its value. EqualizeShapes then picks the target size for each dimension,
 * and Resize rebuilds each grid to that size. A dimension of length 1 stretches to the other's
 * length; otherwise the shorter length wins and the longer grid is cut down. Column counts are
 * read from row 0 only.
 */
using System;

internal class JaggedArrayUtil
{
    internal static object[][] CopyJaggedArray(object[][] source)
    {
        object[][] result = new object[source.Length][];
        for (int row = 0; row < source.Length; row++)
        {
            // Null rows stay null in the copy, and elements are copied by reference, so only the
            // outer and row arrays are new.
            if (source[row] == null)
            {
                continue;
            }
            result[row] = new object[source[row].Length];
            for (int column = 0; column < source[row].Length; column++)
            {
                result[row][column] = source[row][column];
            }
        }
        return result;
    }

    private static void EqualizeShapes(ref Array first, ref Array second)
    {
        // Example: row counts 1 and 4 give 4 rows (the single row is broadcast); counts 3 and 2
        // give 2, so the first grid loses its last row.
        int rows;
        if (first.Length > second.Length)
        {
            rows = second.Length != 1 ? second.Length : first.Length;
        }
        else if (first.Length < second.Length)
        {
            rows = first.Length != 1 ? first.Length : second.Length;
        }
        else
        {
            rows = first.Length;
        }

        // Columns are taken from row 0 of each grid, so both grids need at least one row here.
        Array firstRow = (Array)first.GetValue(0);
        Array secondRow = (Array)second.GetValue(0);
        int columns;
        if (firstRow.Length > secondRow.Length)
        {
            columns = secondRow.Length != 1 ? secondRow.Length : firstRow.Length;
        }
        else if (firstRow.Length < secondRow.Length)
        {
            columns = firstRow.Length != 1 ? firstRow.Length : secondRow.Length;
        }
        else
        {
            columns = firstRow.Length;
        }

        first = Resize(first, rows, columns);
        second = Resize(second, rows, columns);
    }

    private static Array Resize(Array source, int rows, int columns)
    {
        Array sourceRow;
        // Only row 0 is checked, so a grid with the right row count and a matching first row is
        // returned as the same instance.
        if (source.Length == rows)
        {
            sourceRow = (Array)source.GetValue(0);
            if (sourceRow.Length == columns)
            {
                return source;
            }
        }

        object[] result = new object[rows];
        bool singleColumn = false;
        sourceRow = (Array)source.GetValue(0);
        if (sourceRow.Length == 1)
        {
            singleColumn = true;
        }

        object[] row;
        // A single source row is broadcast: every result row references the same row array.
        if (source.Length == 1)
        {
            row = new object[columns];
            if (singleColumn)
            {
                for (int column = 0; column < columns; column++)
                {
                    row[column] = sourceRow.GetValue(0);
                }
            }
            else
            {
                sourceRow = (Array)source.GetValue(0);
                // Copies the first columns elements, truncating a longer row.
                Array.Copy(sourceRow, row, columns);
            }
            for (int index = 0; index < rows; index++)
            {
                result[index] = row;
            }
            return result;
        }

        // Uses the first rows source rows; when row 0 has one element, each row's first element
        // fills all columns.
        for (int index = 0; index < rows; index++)
        {
            row = new object[columns];
            sourceRow = (Array)source.GetValue(index);
            if (singleColumn)
            {
                for (int column = 0; column < columns; column++)
                {
                    row[column] = sourceRow.GetValue(0);
                }
            }
            else
            {
                Array.Copy(sourceRow, row, columns);
            }
            result[index] = row;
        }
        return result;
    }

    internal static void MatchJaggedShapes(ref object first, ref object second)
    {
        // Copying here means a jagged input's outer array is never handed back, even when Resize
        // returns its argument unchanged.
        if (first is object[][])
        {
            first = CopyJaggedArray((object[][])first);
        }
        if (second is object[][])
        {
            second = CopyJaggedArray((object[][])second);
        }

        Array firstArray = null;
        Array secondArray = null;
        if (first is Array)
        {
            firstArray = (Array)first;
            if (second is Array)
            {
                secondArray = (Array)second;
                EqualizeShapes(ref firstArray, ref secondArray);
            }
            else
            {
                // A non-array second becomes a grid sized like first, with rows that all share one
                // array filled with second.
                secondArray = new object[firstArray.Length];
                Array templateRow = (Array)firstArray.GetValue(0);
                Array filledRow = new object[templateRow.Length];
                for (int column = 0; column < filledRow.Length; column++)
                {
                    filledRow.SetValue(second, column);
                }
                for (int row = 0; row < secondArray.Length; row++)
                {
                    secondArray.SetValue(filledRow, row);
                }
                EqualizeShapes(ref firstArray, ref secondArray);
            }
        }
        else
        {
            // The cast expects second to be an array; first then becomes a grid with a separately
            // filled row for each row of second.
            secondArray = (Array)second;
            firstArray = new object[secondArray.Length];
            Array templateRow = (Array)secondArray.GetValue(0);
            for (int row = 0; row < firstArray.Length; row++)
            {
                Array filledRow = new object[templateRow.Length];
                for (int column = 0; column < filledRow.Length; column++)
                {
                    filledRow.SetValue(first, column);
                }
                firstArray.SetValue(filledRow, row);
            }
            EqualizeShapes(ref firstArray, ref secondArray);
        }

        // Both ref arguments are replaced, so the caller receives two grids of the same shape.
        first = firstArray;
        second = secondArray;
    }
}
