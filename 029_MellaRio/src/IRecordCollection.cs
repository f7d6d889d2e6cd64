// The chart series list interface IRecordCollection (generated_1.cs) on its two implementers, the chart's ElementList and the
// page preview's SegmentCollection: its kind-keyed member GetItem(PatternKind2) is the one CellItem (PatternKind2) member both
// declare, Add (EntryIndexer.Rebuild adds a series of a kind through the interface); First()/Last() are SegmentCollection's two
// ItemList2 getters in ElementList's order (First, Last): SortColumns and Last.
internal partial class ElementList
{
    CellItem IRecordCollection.GetItem(PatternKind2 kind)
    {
        return Add(kind);
    }
}

internal partial class SegmentCollection
{
    CellItem IRecordCollection.GetItem(PatternKind2 kind)
    {
        return Add(kind);
    }

    ItemList2 IRecordCollection.First()
    {
        return SortColumns;
    }

    ItemList2 IRecordCollection.Last()
    {
        return Last;
    }
}
