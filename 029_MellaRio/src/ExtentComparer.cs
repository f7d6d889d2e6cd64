using System.Collections;

internal class ExtentComparer : System.Collections.IComparer
{
    /// <summary>
    /// Orders by lau first and then by las. The method never returns 0, so equal ranges compare as
    /// -1 in both directions and sort order among them is not stable.
    /// </summary>
    public int Compare(object A_0, object A_1)
    {
        ValueRange first = (ValueRange)A_0;
        ValueRange second = (ValueRange)A_1;
        if (first.lau() > second.lau())
        {
            return 1;
        }
        if (first.lau() != second.lau())
        {
            return -1;
        }
        if (first.las() > second.las())
        {
            return 1;
        }
        return -1;
    }
}
