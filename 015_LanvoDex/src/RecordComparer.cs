/// <summary>
/// Orders WoffTableEntry objects by ascending SortKey, for sorting APIs that take a non-generic
/// IComparer.
/// </summary>
internal class WoffTableEntryComparer : System.Collections.IComparer {
    public int Compare(object x, object y) {
        WoffTableEntry first = x as WoffTableEntry;
        WoffTableEntry second = y as WoffTableEntry;
        return first.SortKey.CompareTo(second.SortKey);
    }
}
