/*
 * Orders two values for sorting: empty values first, then IComparable order, with the sign flipped
 * for descending columns.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadDataSortColumnComparer
    {
        internal static int CompareWithDirection(SpreadDataSortColumn column, object row1, object row2)
        {
            int result = -1;
            result = CompareValues(row1, row2);

            //handle sort direction
            if (column.SortDirection == System.ComponentModel.ListSortDirection.Descending)
            {
                // Example: CompareValues(null, 5) gives -1, so null sorts first ascending; negated
                // to 1, it sorts last descending.
                return -result; // flip result
            }

            return result;
        }

        internal static int CompareValues(object value1, object value2)
        {
            int result = 0;

            bool isEmpty1 = value1 == null || value1 is DBNull;
            bool isEmpty2 = value2 == null || value2 is DBNull;
            if (isEmpty1 && isEmpty2) return 0;
            if (isEmpty1) return -1;
            if (isEmpty2) return 1;

            // If value1 is not IComparable, result stays 0 and the pair counts as equal; CompareTo
            // can throw for mixed types, as int.CompareTo does when given a string.
            var comparable = value1 as IComparable;
            if (comparable != null)
            {
                result = comparable.CompareTo(value2);
            }
            return result;
        }
    }
}
