/*
 * Untyped list of IndexPair entries, searched linearly to map one int to another.
 */
using System.Collections;

internal class LookupList : ArrayList
{
    /// <summary>
    /// Returns SecondValue of the first pair whose FirstValue equals key, or -1 when none matches.
    /// </summary>
    internal int FindValue(int key)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].FirstValue == key)
            {
                return this[i].SecondValue;
            }
        }
        return -1;
    }

    internal new IndexPair this[int index]
    {
        // Elements that are not IndexPair come back as null.
        get { return base[index] as IndexPair; }
        set { base[index] = value; }
    }

    public LookupList()
    {
    }
}
