/*
 * Sorts OrderedItem objects by ascending Order, then by descending Priority when orders tie.
 */
using System.Collections;

internal class OrderedItemComparer : IComparer
{
    #region IComparer 成员

    int IComparer.Compare(object A_0, object A_1)
    {
        OrderedItem item = A_0 as OrderedItem;
        OrderedItem other = A_1 as OrderedItem;
        if (item.Order() != other.Order())
        {
            return (int)item.Order() - (int)other.Order();
        }
        // The priority tie-break runs only if the first item's priority is nonzero. With equal
        // orders, priorities 0 and 5 compare as equal, while 5 and 0 give -5.
        if ((short)item.Priority() != 0)
        {
            return (short)other.Priority() - (short)item.Priority();
        }
        return 0;
    }

    #endregion
}
