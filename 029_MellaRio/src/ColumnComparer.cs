/*
 * Orders XlsRange objects by ascending column for non-generic IComparer sorts.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet;

internal class ColumnComparer : System.Collections.IComparer
{
    public int Compare(object A_0, object A_1)
    {
        XlsRange a = A_0 as XlsRange;
        XlsRange b = A_1 as XlsRange;

        // Negative when the first range's column is smaller.
        return a.Column - b.Column;
    }
}
