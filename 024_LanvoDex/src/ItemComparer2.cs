/*
 * Sorts SortKey objects by vun() in ascending order. When the vun() values are equal, they are
 * sorted by vuq() in descending order.
 */
using System.Collections;

internal class ItemComparer2 : IComparer
{
    int IComparer.Compare(object A_0, object A_1)
    {
        SortKey a = A_0 as SortKey;
        SortKey b = A_1 as SortKey;
        if (a.vun() == b.vun())
        {
            // When the first key's vuq() is zero, the keys count as equal whatever the second
            // key's vuq() is.
            if (((short) a.vuq()) == 0)
            {
                return 0;
            }
            return (((short) b.vuq()) - ((short) a.vuq()));
        }
        return (((int) a.vun()) - ((int) b.vun()));
    }
}
