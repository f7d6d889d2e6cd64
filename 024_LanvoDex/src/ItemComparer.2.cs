/*
 * Orders SortEntry objects ascending by tip(); ties go descending by the short value of tis(),
 * except that a zero tis() on the first entry counts as equal.
 */
using System.Collections.Generic;

    internal class ItemComparer : System.Collections.IComparer
    {
        #region IComparer Members

        int System.Collections.IComparer.Compare(
            object x,
            object y)
        {
            SortEntry n1 = x as SortEntry;
            SortEntry n2 = y as SortEntry;
            if (n1.tip() != n2.tip())
                return n1.tip() - n2.tip();
            else if ((short)n1.tis() == 0)
                return 0;
            else
                return (short)n2.tis() - (short)n1.tis();
        }

        #endregion
    }
