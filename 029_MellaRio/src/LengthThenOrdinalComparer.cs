/*
 * Orders strings by length, shortest first, and breaks ties by ordinal comparison of their
 * uppercased forms. Both arguments must be non-null strings.
 */
using System;
using System.Collections;

internal class LengthThenOrdinalComparer : IComparer
{
    #region IComparer Members
    int IComparer.Compare (object x, object y)
    {
        string first = x as string;
        string second = y as string;

        int result = first.Length.CompareTo (second.Length);

        if (result == 0)
        {
            return String.CompareOrdinal (first.ToUpper (), second.ToUpper ());
        }
        else
        {
            return result;
        }
    }
    #endregion
}
