using System;
using System.Collections;

internal partial class StringLengthComparer : IComparer
{
    /// <summary>
    /// StringLengthComparer
    /// </summary>
    public StringLengthComparer() : base()
    {
    }

    /// <summary>
    /// Orders strings by length, then by their upper-case ordinal value.
    /// </summary>
    int IComparer.Compare(object x, object y)
    {
        var m1 = x as string;
        var m2 = y as string;
        int aLenCompare = m1.Length.CompareTo(m2.Length);
        if (aLenCompare == 0)
        {
            return string.CompareOrdinal(m1.ToUpper(), m2.ToUpper());
        }

        return aLenCompare;
    }
}
