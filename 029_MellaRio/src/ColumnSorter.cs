/*
 * Sorts the rows of a jagged object table in place by one column, using a recursive
 * three-way-partitioning quicksort written once for each column type (int, double, DateTime,
 * string) and each direction. Every sort reads cells as nyg[row][column], casts them to its type,
 * and calls nyo(a, b) wherever the algorithm needs two rows exchanged. SortRange forwards to
 * DispatchSort, which picks one of the eight sorts from nyi[0] and nyj[0] and runs it over every
 * row. The CurrentRange property rejects both reads and writes.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

class ColumnSorter : RecordTableBase
{
    public ColumnSorter(object[][] A_0, System.Type[] A_1, MellaRio.OrderBy[] A_2, System.Drawing.Color[] A_3) : base(A_0, A_1, A_2, A_3) { }

    /// <summary>
    /// Sorts rows left..right inclusive in ascending order by column. When right &gt; left, both
    /// must be valid row indices of nyg, and every cell in that column must be a boxed int, since a
    /// boxed value of another type makes the unboxing cast throw InvalidCastException. A range of
    /// one row, or one with right at or below left, returns at once.
    /// </summary>
    public void QuickSortInts(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        // The last row of the range is the pivot; it stays at right while partitioning runs and is
        // moved between the two parts afterwards.
        int pivot = (int)nyg[right][column];
        // i scans up from left and j scans down from right. p marks the end of a run of
        // pivot-equal rows parked at the left edge, and q marks the start of such a run parked at
        // the right edge.
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            // This scan needs no bound check: at the latest it stops at right, whose cell equals
            // the pivot and so is not less than it.
            while ((int)nyg[++i][column] < pivot)
            {
            }
            // The downward scan has no such sentinel, so it stops explicitly when it reaches left.
            while (pivot <= (int)nyg[--j][column])
            {
                if (j == left)
                {
                    break;
                }
            }
            // Once the scans meet or cross, the rows before i are no greater than the pivot and
            // the rows after j are no smaller, so partitioning ends.
            if (i >= j)
            {
                break;
            }
            // Exchanges the out-of-place pair that the two scans stopped on.
            nyo(i, j);
            // A pivot-equal row that lands at i is parked in the left-edge run at p, and one at j
            // in the right-edge run at q. This lets equal keys be gathered beside the pivot later
            // instead of being partitioned again in the recursive calls.
            if ((int)nyg[i][column] == pivot)
            {
                p++;
                nyo(p, i);
            }
            if (pivot == (int)nyg[j][column])
            {
                q--;
                nyo(q, j);
            }
        }
        // Puts the pivot row at i, its final position, then steps j and i to the slots just left
        // and right of it.
        nyo(i, right);
        j = i - 1;
        i++;
        // Swaps the rows parked at the left edge (k from left while k < p) into the slots just
        // below the pivot, moving j leftwards past them.
        for (int k = left; k < p; k++, j--)
        {
            nyo(k, j);
        }
        // Likewise swaps the rows parked at the right edge, from right - 1 down to q + 1, into the
        // slots just above the pivot, moving i rightwards.
        for (int k = right - 1; k > q; k--, i++)
        {
            nyo(k, i);
        }
        // Recurses on the rows up to j and from i onward, leaving out the pivot and the equal rows
        // gathered beside it. Example: ints 3,1,3,2,3 in rows 0..4 with pivot 3. The scans swap
        // rows 0 and 3 to give 2,1,3,3,3. Row 3 now equals the pivot, so q becomes 3. The scans
        // cross at i=2 and j=1, and the pivot swap leaves 2,1,3,3,3. The calls then recurse on
        // rows 0..1 and 3..4.
        QuickSortInts(left, j, column);
        QuickSortInts(i, right, column);
    }

    /// <summary>
    /// Same partitioning as QuickSortInts, over boxed double cells ordered with the double &lt; and
    /// == operators.
    /// </summary>
    public void QuickSortDoubles(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        double pivot = (double)nyg[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((double)nyg[++i][column] < pivot)
            {
            }
            while (pivot <= (double)nyg[--j][column])
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            nyo(i, j);
            if ((double)nyg[i][column] == pivot)
            {
                p++;
                nyo(p, i);
            }
            if (pivot == (double)nyg[j][column])
            {
                q--;
                nyo(q, j);
            }
        }
        nyo(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            nyo(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            nyo(k, i);
        }
        QuickSortDoubles(left, j, column);
        QuickSortDoubles(i, right, column);
    }

    /// <summary>
    /// Same scheme over boxed DateTime cells. DateTime's operators compare only the Ticks value.
    /// </summary>
    public void QuickSortDates(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        DateTime pivot = (DateTime)nyg[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((DateTime)nyg[++i][column] < pivot)
            {
            }
            while (pivot <= (DateTime)nyg[--j][column])
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            nyo(i, j);
            if ((DateTime)nyg[i][column] == pivot)
            {
                p++;
                nyo(p, i);
            }
            if (pivot == (DateTime)nyg[j][column])
            {
                q--;
                nyo(q, j);
            }
        }
        nyo(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            nyo(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            nyo(k, i);
        }
        QuickSortDates(left, j, column);
        QuickSortDates(i, right, column);
    }

    /// <summary>
    /// Same scheme over string cells: String.CompareTo decides the order, while the == operator
    /// decides which rows count as equal to the pivot and get parked.
    /// </summary>
    public void QuickSortStrings(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        string pivot = (string)nyg[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            // This scan stops at right at the latest, because the pivot compared with itself gives
            // 0.
            while (((string)nyg[++i][column]).CompareTo(pivot) < 0)
            {
            }
            while (pivot.CompareTo((string)nyg[--j][column]) <= 0)
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            nyo(i, j);
            if ((string)nyg[i][column] == pivot)
            {
                p++;
                nyo(p, i);
            }
            if (pivot == (string)nyg[j][column])
            {
                q--;
                nyo(q, j);
            }
        }
        nyo(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            nyo(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            nyo(k, i);
        }
        QuickSortStrings(left, j, column);
        QuickSortStrings(i, right, column);
    }

    /// <summary>
    /// Mirror of QuickSortInts for descending order. The scans use &gt; and &gt;= so larger values
    /// gather on the left and smaller ones on the right. The equal-row parking and the final swaps
    /// are unchanged.
    /// </summary>
    public void QuickSortIntsDescending(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        int pivot = (int)nyg[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            // This scan stops at right at the latest, since the pivot is not greater than itself.
            while ((int)nyg[++i][column] > pivot)
            {
            }
            while (pivot >= (int)nyg[--j][column])
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            nyo(i, j);
            if ((int)nyg[i][column] == pivot)
            {
                p++;
                nyo(p, i);
            }
            if (pivot == (int)nyg[j][column])
            {
                q--;
                nyo(q, j);
            }
        }
        nyo(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            nyo(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            nyo(k, i);
        }
        QuickSortIntsDescending(left, j, column);
        QuickSortIntsDescending(i, right, column);
    }

    /// <summary>
    /// Descending counterpart of QuickSortDoubles, built the same way as QuickSortIntsDescending.
    /// </summary>
    public void QuickSortDoublesDescending(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        double pivot = (double)nyg[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((double)nyg[++i][column] > pivot)
            {
            }
            while (pivot >= (double)nyg[--j][column])
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            nyo(i, j);
            if ((double)nyg[i][column] == pivot)
            {
                p++;
                nyo(p, i);
            }
            if (pivot == (double)nyg[j][column])
            {
                q--;
                nyo(q, j);
            }
        }
        nyo(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            nyo(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            nyo(k, i);
        }
        QuickSortDoublesDescending(left, j, column);
        QuickSortDoublesDescending(i, right, column);
    }

    /// <summary>
    /// Descending counterpart of QuickSortDates, with &gt; and &gt;= in the scans.
    /// </summary>
    public void QuickSortDatesDescending(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        DateTime pivot = (DateTime)nyg[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((DateTime)nyg[++i][column] > pivot)
            {
            }
            while (pivot >= (DateTime)nyg[--j][column])
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            nyo(i, j);
            if ((DateTime)nyg[i][column] == pivot)
            {
                p++;
                nyo(p, i);
            }
            if (pivot == (DateTime)nyg[j][column])
            {
                q--;
                nyo(q, j);
            }
        }
        nyo(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            nyo(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            nyo(k, i);
        }
        QuickSortDatesDescending(left, j, column);
        QuickSortDatesDescending(i, right, column);
    }

    /// <summary>
    /// Descending counterpart of QuickSortStrings: the CompareTo results are tested against &gt; 0
    /// and &gt;= 0 instead.
    /// </summary>
    public void QuickSortStringsDescending(int left, int right, int column)
    {
        if (right <= left)
        {
            return;
        }
        string pivot = (string)nyg[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while (((string)nyg[++i][column]).CompareTo(pivot) > 0)
            {
            }
            while (pivot.CompareTo((string)nyg[--j][column]) >= 0)
            {
                if (j == left)
                {
                    break;
                }
            }
            if (i >= j)
            {
                break;
            }
            nyo(i, j);
            if ((string)nyg[i][column] == pivot)
            {
                p++;
                nyo(p, i);
            }
            if (pivot == (string)nyg[j][column])
            {
                q--;
                nyo(q, j);
            }
        }
        nyo(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
        {
            nyo(k, j);
        }
        for (int k = right - 1; k > q; k--, i++)
        {
            nyo(k, i);
        }
        QuickSortStringsDescending(left, j, column);
        QuickSortStringsDescending(i, right, column);
    }

    public override void SortRange(int start, int end, int column)
    {
        DispatchSort(start, end, column);
    }

    /// <summary>
    /// Chooses the sort from the first entries of nyi (a Type) and nyj (an OrderBy). Any order
    /// other than OrderBy.Ascending selects the descending variant. Every branch sorts rows 0 to
    /// nyg.Length - 1 by the given column; start and end are not read. An empty nyg gives right =
    /// -1, so the sort returns at once. A type other than int, double, string or DateTime leaves
    /// the rows unchanged.
    /// </summary>
    public void DispatchSort(int start, int end, int column)
    {
        if (nyi[0] == typeof(int))
        {
            if (nyj[0] != OrderBy.Ascending)
            {
                QuickSortIntsDescending(0, nyg.Length - 1, column);
                return;
            }
            QuickSortInts(0, nyg.Length - 1, column);
            return;
        }
        if (nyi[0] == typeof(double))
        {
            if (nyj[0] != OrderBy.Ascending)
            {
                QuickSortDoublesDescending(0, nyg.Length - 1, column);
                return;
            }
            QuickSortDoubles(0, nyg.Length - 1, column);
            return;
        }
        if (nyi[0] == typeof(string))
        {
            if (nyj[0] != OrderBy.Ascending)
            {
                QuickSortStringsDescending(0, nyg.Length - 1, column);
                return;
            }
            QuickSortStrings(0, nyg.Length - 1, column);
            return;
        }
        if (nyi[0] == typeof(DateTime))
        {
            if (nyj[0] != OrderBy.Ascending)
            {
                QuickSortDatesDescending(0, nyg.Length - 1, column);
                return;
            }
            QuickSortDates(0, nyg.Length - 1, column);
        }
    }

    /// <summary>
    /// Both accessors throw NotSupportedException, with message text produced by
    /// RecordTableEnumerator.b.
    /// </summary>
    public IXLSRange CurrentRange
    {
        get { throw new NotSupportedException(RecordTableEnumerator.b("", 2)); }
        set { throw new NotSupportedException(RecordTableEnumerator.b("", 4)); }
    }
}
