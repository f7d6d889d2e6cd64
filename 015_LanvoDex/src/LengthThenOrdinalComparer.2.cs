using System.Collections;

/// <summary>
/// Orders strings by length, then by case-insensitive ordinal comparison.
/// </summary>
internal class LengthThenOrdinalComparer : IComparer
{
    int IComparer.Compare(object x, object y)
    {
        string text = (string)x;
        string text2 = (string)y;
        int num = text.Length.CompareTo(text2.Length);
        if (num == 0)
        {
            return string.CompareOrdinal(text.ToUpper(), text2.ToUpper());
        }

        return num;
    }
}
