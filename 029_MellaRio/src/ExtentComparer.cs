using System.Collections;

internal class ExtentComparer : System.Collections.IComparer
{
    /// <summary>
    /// Orders by lau first and then by las. Equal ranges compare as 0.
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
        if (first.las() == second.las())
        {
            return 0;
        }
        return -1;
    }
}
