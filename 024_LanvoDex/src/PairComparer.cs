/*
 * Orders SortKey values by Y and then by X, both ascending, through the non-generic IComparer
 * interface.
 */
using System.Collections;

internal class PairComparer : IComparer
{
    int IComparer.Compare(object x, object y)
    {
        int firstX = ((SortKey)x).X;
        int firstY = ((SortKey)x).Y;
        int secondX = ((SortKey)y).X;
        int secondY = ((SortKey)y).Y;

        int result;
        // Y decides first. For example, (3,5) against (1,5) has equal Y, so X gives 3 - 1 = 2 and
        // the first key sorts after the second.
        if (firstY != secondY)
        {
            result = firstY - secondY;
            if (result == 0)
            {
                return 0;
            }
            return result;
        }

        result = firstX - secondX;
        if (result == 0)
        {
            return 0;
        }
        return result;
    }

    public PairComparer()
    {
    }
}
