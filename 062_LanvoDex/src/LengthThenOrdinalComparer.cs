/*
 * Orders strings shorter first and breaks length ties by an ordinal comparison of the upper-cased
 * text, so "abc" and "ABC" compare equal.
 */
using System.Collections;

internal class LengthThenOrdinalComparer : IComparer
{
    int IComparer.Compare(object first, object second)
    {
        string text = (string)first;
        string text2 = (string)second;
        int result = text.Length.CompareTo(text2.Length);
        if (result == 0)
        {
            return string.CompareOrdinal(text.ToUpper(), text2.ToUpper());
        }
        return result;
    }
}
