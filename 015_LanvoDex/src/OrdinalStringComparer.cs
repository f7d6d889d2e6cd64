/// <summary>
/// A non-generic IComparer that casts both arguments to string and orders them by character code
/// through string.CompareOrdinal. The private constructor leaves the statically created Instance as
/// the only one.
/// </summary>
internal class OrdinalStringComparer : System.Collections.IComparer
{
    public static readonly System.Collections.IComparer Instance;

    private OrdinalStringComparer()
    {
    }

    public int Compare(object A_0, object A_1)
    {
        return (
            string.CompareOrdinal((string)A_0, (string)A_1)
            );
    }

    static OrdinalStringComparer()
    {
        Instance = new OrdinalStringComparer();
    }
}
