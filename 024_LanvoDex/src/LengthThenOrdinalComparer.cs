using System;
using System.Collections;

/// <summary>
/// Orders strings by their length, then by their upper-case ordinal value.
/// </summary>
internal class LengthThenOrdinalComparer : IComparer
{
    int IComparer.Compare(object x, object y)
    {
        string a = (string)x;
        string b = (string)y;

        int result = a.Length.CompareTo(b.Length);
        if (result == 0)
        {
            return string.CompareOrdinal(a.ToUpper(), b.ToUpper());
        }
        return result;
    }
}
