/*
 * Orders strings by raw UTF-16 code unit values, culture-independent, through one shared instance.
 */
using System.Collections;

internal class OrdinalComparer : IComparer {
    public static readonly IComparer Instance = new OrdinalComparer();

    private OrdinalComparer() {
    }

    public int Compare(object x, object y) {
        return string.CompareOrdinal((string)x, (string)y);
    }
}
