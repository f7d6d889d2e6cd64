/*
 * Orders strings by ordinal character codes through both comparer interfaces; when either argument
 * is null or, for the object overload, not a string, the result is 0, so such pairs count as
 * equal.
 */
using System.Collections;
using System.Collections.Generic;

internal class OrdinalStringComparer : IComparer<string>, IComparer
{
    public int Compare(object A_0, object A_1)
    {
        string text = A_0 as string;
        string text2 = A_1 as string;
        if (text != null && text2 != null)
        {
            return string.CompareOrdinal(text, text2);
        }
        return 0;
    }

    public int CompareStrings(string A_0, string A_1)
    {
        if (A_0 == null)
        {
            return 0;
        }

        if (A_1 != null)
        {
            return string.CompareOrdinal(A_0, A_1);
        }
        return 0;
    }

    int IComparer<string>.Compare(string A_0, string A_1)
    {
        return CompareStrings(A_0, A_1);
    }
}
