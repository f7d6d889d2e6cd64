internal class RecordComparer : System.Collections.IComparer {
    public int Compare(object x, object y) {
        RecordHeader first = x as RecordHeader;
        RecordHeader second = y as RecordHeader;
        return first.SortKey.CompareTo(second.SortKey);
    }
}
