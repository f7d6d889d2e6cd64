using System.Collections;

internal class SortKeyComparer : IComparer
{
    /// <summary>
    /// Orders by nll first and then by nlk. Keys that tie on both return 0, so the
    /// comparer reports them as equal.
    /// </summary>
    int IComparer.Compare(object x, object y)
    {
        int primaryX = ((SortKey)x).nlk;
        int secondaryX = ((SortKey)x).nll;
        int primaryY = ((SortKey)y).nlk;
        int secondaryY = ((SortKey)y).nll;
        int difference;
        if (secondaryX != secondaryY)
        {
            // The order comes from plain subtraction of the two int values.
            difference = secondaryX - secondaryY;
        }
        else
        {
            difference = primaryX - primaryY;
        }
        if (difference == 0)
        {
            return 0;
        }
        return difference;
    }
}
