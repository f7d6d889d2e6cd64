/// <summary>
/// Orders strings first by length and then by character code, with null before any non-null value.
/// For example "B" sorts before "AA" because length 1 is less than 2. The object overload compares
/// ToString results case-sensitively. The string overload upper-cases both strings first, so "ab"
/// and "AB" compare equal there.
/// </summary>
internal class MixedStringComparer : System.Collections.IComparer, System.Collections.Generic.IComparer<string>
{

    public int Compare(object x, object y)
    {
        string first, second;
        int firstLength, secondLength, result;

        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }

            return -1;
        }

        if (y == null)
        {
            return 1;
        }

        first = x.ToString();
        second = y.ToString();

        firstLength = first.Length;
        secondLength = second.Length;
        // A positive or negative length difference decides the order by itself; ties fall through
        // to the text comparison.
        result = firstLength - secondLength;

        if (result != 0)
        {
            return result;
        }

        return System.StringComparer.Ordinal.Compare(first, second);
    }

    int System.Collections.Generic.IComparer<string>.Compare(string x, string y)
    {
        int firstLength, secondLength, result;

        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }

            return -1;
        }

        if (y == null)
        {
            return 1;
        }

        firstLength = x.Length;
        secondLength = y.Length;

        result = firstLength - secondLength;

        if (result != 0)
        {
            return result;
        }

        // ToUpper uses the current culture before the ordinal comparison, so this overload can
        // disagree with the object overload on equal-length strings that differ only in case.
        return System.StringComparer.Ordinal.Compare(x.ToUpper(), y.ToUpper());
    }
}
