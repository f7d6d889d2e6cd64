/*
 * Orders two strings by raw character code through string.CompareOrdinal, and is shared through
 * the single static Instance.
 */
using System.Collections;

internal class OrdinalComparer : IComparer
{
    private OrdinalComparer()
    {
    }

    public int Compare(object A_0, object A_1)
    {
        return string.CompareOrdinal((string)A_0, (string)A_1);
    }

    static OrdinalComparer()
    {
        OrdinalComparer.Instance = new OrdinalComparer();
    }

    public static readonly IComparer Instance;
}
