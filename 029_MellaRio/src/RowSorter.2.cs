/*
 * Sorts a table of rows, each row an object array, by one column using a recursive top-down merge
 * sort, with a separate copy of the merge for int, double, string and DateTime cells in ascending
 * and descending order. SortByColumn picks the variant from type and order entries it looks up at
 * column - 1, while every sort method reads the cell values at index column of each row. When the
 * two head rows tie during a merge and column + 1 does not exceed nvs, that pair is re-sorted
 * through SortByColumn on the next column, so ties cascade rightwards across columns. The Apply
 * methods replace nvr with the sorted result, and the row-range arguments they take are not read.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

/// <summary>
/// Works on nvt, nvu, nvs and nvr from RowSorterBase. Each sort method returns a new top-level
/// array, but the entries are the same row arrays it was given, so rows are reordered rather than
/// copied cell by cell.
/// </summary>
internal class RowSorter : RowSorterBase
{
    /// <summary>
    /// All four arrays go straight to the base constructor; this class adds no state of its own.
    /// </summary>
    public RowSorter(object[][] rows, Type[] columnTypes, OrderBy[] orders,
        Color[] colors)
        : base(rows, columnTypes, orders, colors)
    {
    }

    /// <summary>
    /// Dispatch uses exact Type equality, so a column typed as anything other than string, int,
    /// double or DateTime falls through to the end; typeof(int?) for example does not match
    /// typeof(int). The type and order arrays are indexed at column - 1, so column counts from 1
    /// there while the cells are read at index column.
    /// </summary>
    public object[][] SortByColumn(object[][] rows, int column)
    {
        if (nvt[column - 1] == typeof(string))
        {
            // Any order value other than OrderBy.Ascending selects the descending variant; the
            // same holds in each branch below.
            if (nvu[column - 1] == OrderBy.Ascending)
            {
                return SortStringsAscending(rows, column);
            }
            else
            {
                return SortStringsDescending(rows, column);
            }
        }
        else if (nvt[column - 1] == typeof(int))
        {
            if (nvu[column - 1] == OrderBy.Ascending)
            {
                return SortIntsAscending(rows, column);
            }
            else
            {
                return SortIntsDescending(rows, column);
            }
        }
        else if (nvt[column - 1] == typeof(double))
        {
            if (nvu[column - 1] == OrderBy.Ascending)
            {
                return SortDoublesAscending(rows, column);
            }
            else
            {
                return SortDoublesDescending(rows, column);
            }
        }
        else if (nvt[column - 1] == typeof(DateTime))
        {
            if (nvu[column - 1] == OrderBy.Ascending)
            {
                return SortDateTimesAscending(rows, column);
            }
            else
            {
                return SortDateTimesDescending(rows, column);
            }
        }
        // An unmatched column type yields an empty array rather than the input, so a caller that
        // assigns the result, as ApplyRowSort does, is left with no rows.
        return new object[0][];
    }

    /// <summary>
    /// Returns a new array holding rows[start] through rows[end - 1]; for start 2 and end 5 it has
    /// three entries, taken from indexes 2, 3 and 4. The entries are the very row arrays held in
    /// rows.
    /// </summary>
    public object[][] CopyRows(object[][] rows, int start, int end)
    {
        object[][] copy = new object[end - start][];
        // target and source advance together, so target always equals source - start.
        for (int target = 0, source = start; source < end; source++)
        {
            copy[target] = new object[rows[0].Length];
            copy[target++] = rows[source];
        }
        return copy;
    }

    /// <summary>
    /// Copies every reference from source into target starting at index; target needs at least
    /// index + source.Length slots or an IndexOutOfRangeException is thrown. index is passed by
    /// value, so callers advance their own write position, as the merges do with writeIndex += 2.
    /// </summary>
    public void WriteRows(object[][] target, object[][] source, int index)
    {
        for (int i = 0; i < source.Length; )
        {
            target[index++] = source[i];
            i++;
        }

    }

    /// <summary>
    /// Merge sort on the int cell at index column: the rows are split at rows.Length / 2, each half
    /// is sorted recursively, and the halves are merged into result. Every cell in the column must
    /// be a boxed int, since the unboxing cast throws InvalidCastException otherwise.
    /// </summary>
    public object[][] SortIntsAscending(object[][] rows, int column)
    {
        object[][] result;
        int writeIndex;
        // A single row is already sorted and ends the recursion; the input array itself is
        // returned, not a copy.
        if (rows.Length == 1)
        {
            return rows;
        }
        result = new object[rows.Length][];
        writeIndex = 0;
        {
            // For 5 rows middle is 2, so left gets rows 0 and 1 and right gets rows 2, 3 and 4.
            int middle = rows.Length / 2;
            object[][] left = CopyRows(rows, 0, middle);
            object[][] right = CopyRows(rows, middle, rows.Length);
            left = SortIntsAscending(left, column);
            right = SortIntsAscending(right, column);
            int leftIndex = 0;
            int rightIndex = 0;
            int count = 0;
            // count is the number of rows placed so far; the loop ends once it reaches the
            // combined length of both halves.
            while (count < left.Length + right.Length)
            {
                // While both halves have rows left the two heads are compared; once one half is
                // used up, the rest of the other is copied in order.
                if (leftIndex != left.Length)
                {
                    if (rightIndex != right.Length)
                    {
                        int leftValue = (int)left[leftIndex][column];
                        int rightValue = (int)right[rightIndex][column];

                        // Only a strictly smaller left head goes first.
                        if (leftValue < rightValue)
                        {
                            result[writeIndex++] = left[leftIndex];
                            leftIndex++;
                        }
                        else if (column + 1 > nvs || leftValue != rightValue)
                        {
                            // Reached when the right head is smaller, or when the values are equal
                            // but column + 1 exceeds nvs; equal values with no further column to
                            // compare therefore put the right row first.
                            result[writeIndex++] = right[rightIndex];
                            rightIndex++;
                        }
                        else
                        {
                            // Equal values and a further column exist: the two heads are ordered
                            // by column + 1 through SortByColumn, using that column's own type and
                            // order entries, and it may cascade again on another tie. Example:
                            // merging left [1, 3] with right [3, 4] places 1, resolves the two 3s
                            // as a pair, then places 4, ending with count 4.
                            object[][] pair = new object[2][];
                            pair[0] = left[leftIndex];
                            pair[1] = right[rightIndex];

                            pair = SortByColumn(pair, column + 1);
                            WriteRows(result, pair, writeIndex);
                            writeIndex += 2;
                            leftIndex++;
                            rightIndex++;
                            // Two rows were placed in this pass, so count is raised here and again
                            // at the end of the loop body.
                            count++;
                        }
                    }
                    else
                    {
                        // Right half used up: drain the left half.
                        result[writeIndex++] = left[leftIndex];
                        leftIndex++;

                    }
                }
                else if (rightIndex != right.Length)
                {
                    // Left half used up: drain the right half.
                    result[writeIndex++] = right[rightIndex];
                    rightIndex++;

                }

                count++;
            }
        }
        return result;
    }

    /// <summary>
    /// Same merge as the int version, but ordering uses String.CompareTo, which is
    /// culture-sensitive, while the tie test uses the != operator, which compares ordinally. Two
    /// strings that CompareTo rates equal but that differ ordinally take the right-row branch
    /// instead of the next-column tie-break.
    /// </summary>
    public object[][] SortStringsAscending(object[][] rows, int column)
    {
        object[][] result;
        int writeIndex;
        // Single-row base case, returned as the same array.
        if (rows.Length == 1)
        {
            return rows;
        }
        result = new object[rows.Length][];
        writeIndex = 0;
        {
            int middle = rows.Length / 2;
            object[][] left = CopyRows(rows, 0, middle);
            object[][] right = CopyRows(rows, middle, rows.Length);
            left = SortStringsAscending(left, column);
            right = SortStringsAscending(right, column);
            int leftIndex = 0;
            int rightIndex = 0;
            int count = 0;
            while (count < left.Length + right.Length)
            {
                if (leftIndex != left.Length)
                {
                    if (rightIndex != right.Length)
                    {
                        // A null left cell throws NullReferenceException at CompareTo; a null
                        // right cell makes CompareTo positive, so in ascending order it is placed
                        // ahead of the left string.
                        string leftValue = (string)left[leftIndex][column];
                        string rightValue = (string)right[rightIndex][column];

                        if (leftValue.CompareTo(rightValue) < 0)
                        {
                            result[writeIndex++] = left[leftIndex];
                            leftIndex++;
                        }
                        else if (column + 1 > nvs || leftValue != rightValue)
                        {
                            result[writeIndex++] = right[rightIndex];
                            rightIndex++;
                        }
                        else
                        {
                            object[][] pair = new object[2][];
                            pair[0] = left[leftIndex];
                            pair[1] = right[rightIndex];

                            pair = SortByColumn(pair, column + 1);
                            WriteRows(result, pair, writeIndex);
                            writeIndex += 2;
                            leftIndex++;
                            rightIndex++;
                            count++;
                        }
                    }
                    else
                    {
                        result[writeIndex++] = left[leftIndex];
                        leftIndex++;

                    }
                }
                else if (rightIndex != right.Length)
                {
                    result[writeIndex++] = right[rightIndex];
                    rightIndex++;

                }

                count++;
            }
        }
        return result;
    }

    /// <summary>
    /// Merge sort on double cells. NaN makes &lt; false and != true, so whenever either head is NaN
    /// the right row is taken.
    /// </summary>
    public object[][] SortDoublesAscending(object[][] rows, int column)
    {
        object[][] result;
        int writeIndex;
        if (rows.Length == 1)
        {
            return rows;
        }
        result = new object[rows.Length][];
        writeIndex = 0;
        {
            int middle = rows.Length / 2;
            object[][] left = CopyRows(rows, 0, middle);
            object[][] right = CopyRows(rows, middle, rows.Length);
            left = SortDoublesAscending(left, column);
            right = SortDoublesAscending(right, column);
            int leftIndex = 0;
            int rightIndex = 0;
            int count = 0;
            while (count < left.Length + right.Length)
            {
                if (leftIndex != left.Length)
                {
                    if (rightIndex != right.Length)
                    {
                        // Cells must be boxed doubles; a boxed int or float here throws
                        // InvalidCastException rather than being converted.
                        double leftValue = (double)left[leftIndex][column];
                        double rightValue = (double)right[rightIndex][column];

                        if (leftValue < rightValue)
                        {
                            result[writeIndex++] = left[leftIndex];
                            leftIndex++;
                        }
                        else if (column + 1 > nvs || leftValue != rightValue)
                        {
                            result[writeIndex++] = right[rightIndex];
                            rightIndex++;
                        }
                        else
                        {
                            object[][] pair = new object[2][];
                            pair[0] = left[leftIndex];
                            pair[1] = right[rightIndex];

                            pair = SortByColumn(pair, column + 1);
                            WriteRows(result, pair, writeIndex);
                            writeIndex += 2;
                            leftIndex++;
                            rightIndex++;
                            count++;
                        }
                    }
                    else
                    {
                        result[writeIndex++] = left[leftIndex];
                        leftIndex++;

                    }
                }
                else if (rightIndex != right.Length)
                {
                    result[writeIndex++] = right[rightIndex];
                    rightIndex++;

                }

                count++;
            }
        }
        return result;
    }

    /// <summary>
    /// Same merge on DateTime cells, with an added check that both head row references are non-null
    /// before their cells are read.
    /// </summary>
    public object[][] SortDateTimesAscending(object[][] rows, int column)
    {
        object[][] result;
        int writeIndex;
        if (rows.Length == 1)
        {
            return rows;
        }
        result = new object[rows.Length][];
        writeIndex = 0;
        {
            int middle = rows.Length / 2;
            object[][] left = CopyRows(rows, 0, middle);
            object[][] right = CopyRows(rows, middle, rows.Length);
            left = SortDateTimesAscending(left, column);
            right = SortDateTimesAscending(right, column);
            int leftIndex = 0;
            int rightIndex = 0;
            int count = 0;
            while (count < left.Length + right.Length)
            {
                if (leftIndex != left.Length)
                {
                    if (rightIndex != right.Length)
                    {
                        // When either head row is null this pass places nothing and moves neither
                        // index, yet count still advances at the end of the body.
                        if (left[leftIndex] != null && right[rightIndex] != null)
                        {
                            DateTime leftValue = (DateTime)left[leftIndex][column];
                            DateTime rightValue = (DateTime)right[rightIndex][column];

                            // DateTime comparison looks only at ticks, so two values with equal
                            // ticks but a different Kind count as equal and go to the tie-break.
                            if (leftValue < rightValue)
                            {
                                result[writeIndex++] = left[leftIndex];
                                leftIndex++;
                            }
                            else if (column + 1 > nvs || leftValue != rightValue)
                            {
                                result[writeIndex++] = right[rightIndex];
                                rightIndex++;
                            }
                            else
                            {
                                object[][] pair = new object[2][];
                                pair[0] = left[leftIndex];
                                pair[1] = right[rightIndex];

                                pair = SortByColumn(pair, column + 1);
                                WriteRows(result, pair, writeIndex);
                                writeIndex += 2;
                                leftIndex++;
                                rightIndex++;
                                count++;
                            }
                        }
                    }
                    else
                    {
                        result[writeIndex++] = left[leftIndex];
                        leftIndex++;

                    }
                }
                else if (rightIndex != right.Length)
                {
                    result[writeIndex++] = right[rightIndex];
                    rightIndex++;

                }

                count++;
            }
        }
        return result;
    }

    /// <summary>
    /// Mirror of the ascending int merge: the halves are sorted descending first, then merged so
    /// larger values come first.
    /// </summary>
    public object[][] SortIntsDescending(object[][] rows, int column)
    {
        object[][] result;
        int writeIndex;
        if (rows.Length == 1)
        {
            return rows;
        }
        result = new object[rows.Length][];
        writeIndex = 0;
        {
            int middle = rows.Length / 2;
            object[][] left = CopyRows(rows, 0, middle);
            object[][] right = CopyRows(rows, middle, rows.Length);
            left = SortIntsDescending(left, column);
            right = SortIntsDescending(right, column);
            int leftIndex = 0;
            int rightIndex = 0;
            int count = 0;
            while (count < left.Length + right.Length)
            {
                if (leftIndex != left.Length)
                {
                    if (rightIndex != right.Length)
                    {
                        int leftValue = (int)left[leftIndex][column];
                        int rightValue = (int)right[rightIndex][column];

                        // A strictly larger left head goes first; on ties with no further column
                        // the right row still goes first, as in the ascending form.
                        if (leftValue > rightValue)
                        {
                            result[writeIndex++] = left[leftIndex];
                            leftIndex++;
                        }
                        else if (column + 1 > nvs || leftValue != rightValue)
                        {
                            result[writeIndex++] = right[rightIndex];
                            rightIndex++;
                        }
                        else
                        {
                            object[][] pair = new object[2][];
                            pair[0] = left[leftIndex];
                            pair[1] = right[rightIndex];

                            pair = SortByColumn(pair, column + 1);
                            WriteRows(result, pair, writeIndex);
                            writeIndex += 2;
                            leftIndex++;
                            rightIndex++;
                            count++;
                        }
                    }
                    else
                    {
                        result[writeIndex++] = left[leftIndex];
                        leftIndex++;

                    }
                }
                else if (rightIndex != right.Length)
                {
                    result[writeIndex++] = right[rightIndex];
                    rightIndex++;

                }

                count++;
            }
        }
        return result;
    }

    /// <summary>
    /// Descending string merge: CompareTo &gt; 0 takes the left head. A null right cell makes
    /// CompareTo positive, so that left row is placed before it; a null left cell throws.
    /// </summary>
    public object[][] SortStringsDescending(object[][] rows, int column) 
    {
        object[][] result;
        int writeIndex;
        if (rows.Length == 1)
        {
            return rows;
        }
        result = new object[rows.Length][];
        writeIndex = 0;
        {
            int middle = rows.Length / 2;
            object[][] left = CopyRows(rows, 0, middle);
            object[][] right = CopyRows(rows, middle, rows.Length);
            left = SortStringsDescending(left, column);
            right = SortStringsDescending(right, column);
            int leftIndex = 0;
            int rightIndex = 0;
            int count = 0;
            while (count < left.Length + right.Length)
            {
                if (leftIndex != left.Length)
                {
                    if (rightIndex != right.Length)
                    {
                        string leftValue = (string)left[leftIndex][column];
                        string rightValue = (string)right[rightIndex][column];

                        // Culture-sensitive ordering with an ordinal tie test, as in
                        // SortStringsAscending.
                        if (leftValue.CompareTo(rightValue) > 0)
                        {
                            result[writeIndex++] = left[leftIndex];
                            leftIndex++;
                        }
                        else if (column + 1 > nvs || leftValue != rightValue)
                        {
                            result[writeIndex++] = right[rightIndex];
                            rightIndex++;
                        }
                        else
                        {
                            object[][] pair = new object[2][];
                            pair[0] = left[leftIndex];
                            pair[1] = right[rightIndex];

                            pair = SortByColumn(pair, column + 1);
                            WriteRows(result, pair, writeIndex);
                            writeIndex += 2;
                            leftIndex++;
                            rightIndex++;
                            count++;
                        }
                    }
                    else
                    {
                        result[writeIndex++] = left[leftIndex];
                        leftIndex++;

                    }
                }
                else if (rightIndex != right.Length)
                {
                    result[writeIndex++] = right[rightIndex];
                    rightIndex++;

                }

                count++;
            }
        }
        return result;
    }

    /// <summary>
    /// Descending double merge; as in the ascending form, any comparison involving NaN falls to the
    /// right-row branch.
    /// </summary>
    public object[][] SortDoublesDescending(object[][] rows, int column)
    {
        object[][] result;
        int writeIndex;
        if (rows.Length == 1)
        {
            return rows;
        }
        result = new object[rows.Length][];
        writeIndex = 0;
        {
            // For 2 rows middle is 1, giving one row per side, which is the shape a tie-break pair
            // has when it arrives through SortByColumn.
            int middle = rows.Length / 2;
            object[][] left = CopyRows(rows, 0, middle);
            object[][] right = CopyRows(rows, middle, rows.Length);
            left = SortDoublesDescending(left, column);
            right = SortDoublesDescending(right, column);
            int leftIndex = 0;
            int rightIndex = 0;
            int count = 0;
            while (count < left.Length + right.Length)
            {
                if (leftIndex != left.Length)
                {
                    if (rightIndex != right.Length)
                    {
                        double leftValue = (double)left[leftIndex][column];
                        double rightValue = (double)right[rightIndex][column];

                        if (leftValue > rightValue)
                        {
                            result[writeIndex++] = left[leftIndex];
                            leftIndex++;
                        }
                        else if (column + 1 > nvs || leftValue != rightValue)
                        {
                            result[writeIndex++] = right[rightIndex];
                            rightIndex++;
                        }
                        else
                        {
                            object[][] pair = new object[2][];
                            pair[0] = left[leftIndex];
                            pair[1] = right[rightIndex];

                            pair = SortByColumn(pair, column + 1);
                            WriteRows(result, pair, writeIndex);
                            writeIndex += 2;
                            leftIndex++;
                            rightIndex++;
                            count++;
                        }
                    }
                    else
                    {
                        result[writeIndex++] = left[leftIndex];
                        leftIndex++;

                    }
                }
                else if (rightIndex != right.Length)
                {
                    result[writeIndex++] = right[rightIndex];
                    rightIndex++;

                }

                count++;
            }
        }
        return result;
    }

    /// <summary>
    /// Descending DateTime merge with the same null row guard as the ascending form; later times
    /// come first.
    /// </summary>
    public object[][] SortDateTimesDescending(object[][] rows, int column)
    {
        object[][] result;
        int writeIndex;
        if (rows.Length == 1)
        {
            return rows;
        }
        result = new object[rows.Length][];
        writeIndex = 0;
        {
            int middle = rows.Length / 2;
            object[][] left = CopyRows(rows, 0, middle);
            object[][] right = CopyRows(rows, middle, rows.Length);
            left = SortDateTimesDescending(left, column);
            right = SortDateTimesDescending(right, column);
            int leftIndex = 0;
            int rightIndex = 0;
            int count = 0;
            while (count < left.Length + right.Length)
            {
                if (leftIndex != left.Length)
                {
                    if (rightIndex != right.Length)
                    {
                        if (left[leftIndex] != null && right[rightIndex] != null)
                        {
                            DateTime leftValue = (DateTime)left[leftIndex][column];
                            DateTime rightValue = (DateTime)right[rightIndex][column];

                            // A strictly later left head goes first; equal ticks go to the
                            // right-row branch or the next-column tie-break.
                            if (leftValue > rightValue)
                            {
                                result[writeIndex++] = left[leftIndex];
                                leftIndex++;
                            }
                            else if (column + 1 > nvs || leftValue != rightValue)
                            {
                                result[writeIndex++] = right[rightIndex];
                                rightIndex++;
                            }
                            else
                            {
                                object[][] pair = new object[2][];
                                pair[0] = left[leftIndex];
                                pair[1] = right[rightIndex];

                                pair = SortByColumn(pair, column + 1);
                                WriteRows(result, pair, writeIndex);
                                writeIndex += 2;
                                leftIndex++;
                                rightIndex++;
                                count++;
                            }
                        }
                    }
                    else
                    {
                        result[writeIndex++] = left[leftIndex];
                        leftIndex++;

                    }
                }
                else if (rightIndex != right.Length)
                {
                    result[writeIndex++] = right[rightIndex];
                    rightIndex++;

                }

                count++;
            }
        }
        return result;
    }

    /// <summary>
    /// Sorts all of nvr by column with the type and order that SortByColumn looks up; firstRow and
    /// lastRow are not read, so the whole row set is sorted and nvr is replaced by the returned
    /// array.
    /// </summary>
    public override void ApplyRowSort(int firstRow, int lastRow, int column)
    {
        nvr = this.SortByColumn(nvr, column);
    }

    /// <summary>
    /// Forces an ascending int sort whatever the order entry for column is, though tie-breaks on
    /// later columns still go through SortByColumn and follow those columns' own order entries.
    /// </summary>
    public void ApplyIntsAscending(int firstRow, int lastRow, int column)
    {
        nvr = this.SortIntsAscending(nvr, column);
    }

    /// <summary>
    /// Forces ascending double order on column over the whole of nvr; the row bounds are ignored.
    /// </summary>
    public void ApplyDoublesAscending(int firstRow, int lastRow, int column)
    {
        nvr = this.SortDoublesAscending(nvr, column);
    }

    /// <summary>
    /// Forces ascending DateTime order on column over the whole of nvr; the row bounds are ignored.
    /// </summary>
    public void ApplyDateTimesAscending(int firstRow, int lastRow, int column)
    {
        nvr = this.SortDateTimesAscending(nvr, column);
    }

    /// <summary>
    /// Forces ascending string order on column over the whole of nvr; the row bounds are ignored.
    /// </summary>
    public void ApplyStringsAscending(int firstRow, int lastRow, int column)
    {
        this.nvr = this.SortStringsAscending(nvr, column);
    }

    /// <summary>
    /// Same effect as ApplyRowSort, through a method that is not an override.
    /// </summary>
    public void ApplySortByColumn(int firstRow, int lastRow, int column)
    {
        this.nvr = this.SortByColumn(nvr, column);
    }

    /// <summary>
    /// Forces descending int order on column, whatever its order entry says; the row bounds are
    /// ignored.
    /// </summary>
    public void ApplyIntsDescending(int firstRow, int lastRow, int column)
    {
        this.nvr = this.SortIntsDescending(nvr, column);
    }

    /// <summary>
    /// Forces descending double order on column over the whole of nvr.
    /// </summary>
    public void ApplyDoublesDescending(int firstRow, int lastRow, int column)
    {
        this.nvr = this.SortDoublesDescending(nvr, column);
    }

    /// <summary>
    /// Forces descending DateTime order on column over the whole of nvr.
    /// </summary>
    public void ApplyDateTimesDescending(int firstRow, int lastRow, int column)
    {
        this.nvr = this.SortDateTimesDescending(nvr, column);
    }

    /// <summary>
    /// Forces descending string order on column over the whole of nvr.
    /// </summary>
    public void ApplyStringsDescending(int firstRow, int lastRow, int column)
    {
        this.nvr = this.SortStringsDescending(nvr, column);
    }

    /// <summary>
    /// Range access is not offered by this sorter; any call throws NotSupportedException.
    /// </summary>
    public IXLSRange GetRange()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Throws NotSupportedException without reading value.
    /// </summary>
    public void SetRange(IXLSRange value)
    {
        throw new NotSupportedException();
    }
}
