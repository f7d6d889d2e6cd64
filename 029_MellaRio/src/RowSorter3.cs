/*
 * Sorts a jagged array of object rows in place by one column, using a three-way quicksort written
 * once for each key type (int, double, string, DateTime) and each direction. Sort forwards to
 * SortByElementType, which picks a variant from the first entries of the type and order arrays
 * passed to the base constructor and runs it over every row. Each variant reads keys by unboxing
 * the column cell from nvr and moves rows only through nvz calls, so every row must hold a value
 * of the chosen type in that column or the cast throws.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

internal class RowSorter3 : RowSorterBase
{
    /// <summary>
    /// Hands all four arrays to the base class unchanged; the sorter keeps no state of its own.
    /// </summary>
    public RowSorter3(object[][] rows, Type[] types, OrderBy[] orders, Color[] colors)
        : base(rows, types, orders, colors)
    {
    }

    /// <summary>
    /// Sorts rows left..right inclusive, ascending by the int in column. The pivot is the rightmost
    /// row's key. Keys equal to it are parked at both ends of the range (left..p and q..right-1)
    /// during partitioning, then moved next to the pivot, so neither recursive call sees them
    /// again.
    /// </summary>
    public void SortIntAscending(int left, int right, int column)
    {
        // Ends ranges of one row, and the empty range right = left - 1 that recursion can produce.
        if (right <= left)
            return;
        int pivot = (int)nvr[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            // No bound check is needed: the pivot row at right is not below the pivot, so i stops
            // there at the latest.
            while ((int)nvr[++i][column] < pivot)
            {
            }
            // Keys equal to the pivot are passed over here. The j == left check keeps j inside the
            // range, since nothing on this side acts as a sentinel.
            while (pivot <= (int)nvr[--j][column])
            {
                if (j == left)
                    break;
            }
            // Once the scans meet or cross, the rows from i onward that are not parked hold keys
            // not below the pivot, and the rows before i hold keys not above it.
            if (i >= j)
                break;
            // Exchanges the out-of-place pair, then parks either one at its end of the range if it
            // equals the pivot.
            nvz(i, j);
            if ((int)nvr[i][column] == pivot)
            {
                // p starts one before left, so the first equal key lands at left.
                p++;
                nvz(p, i);
            }
            if (pivot == (int)nvr[j][column])
            {
                q--;
                nvz(q, j);
            }
        }
        // Puts the pivot row at i. Afterwards j and i mark the rows just outside the block of
        // equal keys.
        nvz(i, right);
        j = i - 1;
        i++;
        // Brings the keys parked at left..p down to just before the pivot; j ends on the last row
        // below the pivot.
        for (int k = left; k < p; k++, j--)
            nvz(k, j);
        // Brings the keys parked at q..right-1 up to just after the pivot; i ends on the first row
        // above it.
        for (int k = right - 1; k > q; k--, i++)
            nvz(k, i);
        // Example: [3,1,3,2,3] with pivot 3 becomes [2,1,3,3,3] with j = 1 and i = 3, so recursion
        // covers 0..1 and 3..4 and row 2 is final.
        SortIntAscending(left, j, column);
        SortIntAscending(i, right, column);
    }

    /// <summary>
    /// Same scheme as SortIntAscending, unboxed as double; a boxed int or float in the column fails
    /// the cast.
    /// </summary>
    public void SortDoubleAscending(int left, int right, int column)
    {
        if (right <= left)
            return;
        double pivot = (double)nvr[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((double)nvr[++i][column] < pivot)
            {
            }
            while (pivot <= (double)nvr[--j][column])
            {
                if (j == left)
                    break;
            }
            if (i >= j)
                break;
            nvz(i, j);
            if ((double)nvr[i][column] == pivot)
            {
                p++;
                nvz(p, i);
            }
            if (pivot == (double)nvr[j][column])
            {
                q--;
                nvz(q, j);
            }
        }
        nvz(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
            nvz(k, j);
        for (int k = right - 1; k > q; k--, i++)
            nvz(k, i);
        SortDoubleAscending(left, j, column);
        SortDoubleAscending(i, right, column);
    }

    /// <summary>
    /// Same scheme on DateTime keys. DateTime comparison goes by ticks and ignores Kind.
    /// </summary>
    public void SortDateAscending(int left, int right, int column)
    {
        if (right <= left)
            return;
        DateTime pivot = (DateTime)nvr[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((DateTime)nvr[++i][column] < pivot)
            {
            }
            while (pivot <= (DateTime)nvr[--j][column])
            {
                if (j == left)
                    break;
            }
            if (i >= j)
                break;
            nvz(i, j);
            if ((DateTime)nvr[i][column] == pivot)
            {
                p++;
                nvz(p, i);
            }
            if (pivot == (DateTime)nvr[j][column])
            {
                q--;
                nvz(q, j);
            }
        }
        nvz(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
            nvz(k, j);
        for (int k = right - 1; k > q; k--, i++)
            nvz(k, i);
        SortDateAscending(left, j, column);
        SortDateAscending(i, right, column);
    }

    /// <summary>
    /// Same scheme on strings. A null key throws NullReferenceException if it is the pivot or the i
    /// scan reaches it.
    /// </summary>
    public void SortStringAscending(int left, int right, int column)
    {
        if (right <= left)
            return;
        string pivot = (string)nvr[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            // Order comes from culture-sensitive String.CompareTo, while the equality tests below
            // use ordinal ==. Strings that compare as 0 yet differ ordinally are not parked with
            // the pivot and are sorted again by the recursive calls.
            while (((string)nvr[++i][column]).CompareTo(pivot) < 0)
            {
            }
            while (pivot.CompareTo((string)nvr[--j][column]) <= 0)
            {
                if (j == left)
                    break;
            }
            if (i >= j)
                break;
            nvz(i, j);
            if ((string)nvr[i][column] == pivot)
            {
                p++;
                nvz(p, i);
            }
            if (pivot == (string)nvr[j][column])
            {
                q--;
                nvz(q, j);
            }
        }
        nvz(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
            nvz(k, j);
        for (int k = right - 1; k > q; k--, i++)
            nvz(k, i);
        SortStringAscending(left, j, column);
        SortStringAscending(i, right, column);
    }

    /// <summary>
    /// Mirror of SortIntAscending: the scans use &gt; and &gt;=, so larger keys come first. The
    /// handling of equal keys and the recursion are unchanged.
    /// </summary>
    public void SortIntDescending(int left, int right, int column)
    {
        if (right <= left)
            return;
        int pivot = (int)nvr[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((int)nvr[++i][column] > pivot)
            {
            }
            while (pivot >= (int)nvr[--j][column])
            {
                if (j == left)
                    break;
            }
            if (i >= j)
                break;
            nvz(i, j);
            if ((int)nvr[i][column] == pivot)
            {
                p++;
                nvz(p, i);
            }
            if (pivot == (int)nvr[j][column])
            {
                q--;
                nvz(q, j);
            }
        }
        nvz(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
            nvz(k, j);
        for (int k = right - 1; k > q; k--, i++)
            nvz(k, i);
        SortIntDescending(left, j, column);
        SortIntDescending(i, right, column);
    }

    /// <summary>
    /// Descending counterpart of SortDoubleAscending, with the same scan reversal as
    /// SortIntDescending.
    /// </summary>
    public void SortDoubleDescending(int left, int right, int column)
    {
        if (right <= left)
            return;
        double pivot = (double)nvr[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((double)nvr[++i][column] > pivot)
            {
            }
            while (pivot >= (double)nvr[--j][column])
            {
                if (j == left)
                    break;
            }
            if (i >= j)
                break;
            nvz(i, j);
            if ((double)nvr[i][column] == pivot)
            {
                p++;
                nvz(p, i);
            }
            if (pivot == (double)nvr[j][column])
            {
                q--;
                nvz(q, j);
            }
        }
        nvz(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
            nvz(k, j);
        for (int k = right - 1; k > q; k--, i++)
            nvz(k, i);
        SortDoubleDescending(left, j, column);
        SortDoubleDescending(i, right, column);
    }

    /// <summary>
    /// Descending counterpart of SortDateAscending.
    /// </summary>
    public void SortDateDescending(int left, int right, int column)
    {
        if (right <= left)
            return;
        DateTime pivot = (DateTime)nvr[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while ((DateTime)nvr[++i][column] > pivot)
            {
            }
            while (pivot >= (DateTime)nvr[--j][column])
            {
                if (j == left)
                    break;
            }
            if (i >= j)
                break;
            nvz(i, j);
            if ((DateTime)nvr[i][column] == pivot)
            {
                p++;
                nvz(p, i);
            }
            if (pivot == (DateTime)nvr[j][column])
            {
                q--;
                nvz(q, j);
            }
        }
        nvz(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
            nvz(k, j);
        for (int k = right - 1; k > q; k--, i++)
            nvz(k, i);
        SortDateDescending(left, j, column);
        SortDateDescending(i, right, column);
    }

    /// <summary>
    /// Descending counterpart of SortStringAscending, with the same mix of CompareTo ordering and
    /// ordinal equality.
    /// </summary>
    public void SortStringDescending(int left, int right, int column)
    {
        if (right <= left)
            return;
        string pivot = (string)nvr[right][column];
        int i = left - 1;
        int j = right;
        int p = left - 1;
        int q = right;
        while (true)
        {
            while (((string)nvr[++i][column]).CompareTo(pivot) > 0)
            {
            }
            while (pivot.CompareTo((string)nvr[--j][column]) >= 0)
            {
                if (j == left)
                    break;
            }
            if (i >= j)
                break;
            nvz(i, j);
            if ((string)nvr[i][column] == pivot)
            {
                p++;
                nvz(p, i);
            }
            if (pivot == (string)nvr[j][column])
            {
                q--;
                nvz(q, j);
            }
        }
        nvz(i, right);
        j = i - 1;
        i++;
        for (int k = left; k < p; k++, j--)
            nvz(k, j);
        for (int k = right - 1; k > q; k--, i++)
            nvz(k, i);
        SortStringDescending(left, j, column);
        SortStringDescending(i, right, column);
    }

    /// <summary>
    /// The left and right passed here have no effect, since SortByElementType always sorts the
    /// whole row array.
    /// </summary>
    public override void Sort(int left, int right, int column)
    {
        SortByElementType(left, right, column);
    }

    /// <summary>
    /// Sorts rows 0 to nvr.Length - 1 whatever left and right are. Type and direction always come
    /// from index 0 of nvt and nvu, whatever column is.
    /// </summary>
    public void SortByElementType(int left, int right, int column)
    {
        // For an empty rows array, last is -1 and the chosen variant returns at once.
        int last = nvr.Length - 1;
        // Any OrderBy value other than Ascending sorts descending.
        bool descending = nvu[0] != OrderBy.Ascending;
        // A type other than these four leaves the rows untouched and raises nothing.
        if (nvt[0] == typeof(int))
        {
            if (descending)
                SortIntDescending(0, last, column);
            else
                SortIntAscending(0, last, column);
        }
        else if (nvt[0] == typeof(double))
        {
            if (descending)
                SortDoubleDescending(0, last, column);
            else
                SortDoubleAscending(0, last, column);
        }
        else if (nvt[0] == typeof(string))
        {
            if (descending)
                SortStringDescending(0, last, column);
            else
                SortStringAscending(0, last, column);
        }
        else if (nvt[0] == typeof(DateTime))
        {
            if (descending)
                SortDateDescending(0, last, column);
            else
                SortDateAscending(0, last, column);
        }
    }

    /// <summary>
    /// Both accessors throw NotSupportedException, so reading or assigning Range always fails.
    /// </summary>
    public IXLSRange Range
    {
        get { throw new NotSupportedException(""); }
        set { throw new NotSupportedException(""); }
    }
}
