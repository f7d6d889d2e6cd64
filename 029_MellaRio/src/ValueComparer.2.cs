/*
 * Orders DataPoint objects ascending by primary key, breaking ties by ascending secondary key.
 */
using System.Collections;

internal partial class ValueComparer : IComparer
{
    public int Compare(object x, object y)
    {
        DataPoint first = (DataPoint)x;
        DataPoint second = (DataPoint)y;

        if (!(first.GetPrimaryKey() <= second.GetPrimaryKey()))
        {
            return 1;
        }
        if (first.GetPrimaryKey() != second.GetPrimaryKey())
        {
            return -1;
        }
        // With equal primary keys, secondary 2 against 5 gives -1, 5 against 5 gives 0, and 5
        // against 2 gives 1.
        if (!(first.GetSecondaryKey() >= second.GetSecondaryKey()))
        {
            return -1;
        }
        if (first.GetSecondaryKey() <= second.GetSecondaryKey())
        {
            return 0;
        }
        return 1;
    }

    public ValueComparer()
    {
    }
}
