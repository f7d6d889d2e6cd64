/*
 * One shared instance compares keys by ordinal character codes; Compare casts both arguments to
 * string, so a non-string key throws InvalidCastException.
 */
using System.Collections;

internal class OrdinalStringComparer : IComparer
{
    public static readonly IComparer Instance;

    private OrdinalStringComparer()
    {
    }

    public int Compare(object x, object y)
    {
        return string.CompareOrdinal((string)x, (string)y);
    }

    static OrdinalStringComparer()
    {
        Instance = new OrdinalStringComparer();
    }
}
