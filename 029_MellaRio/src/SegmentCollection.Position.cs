// The series list's position getter of IRecordCollection (the hashed k-th (int) member that ArrayConstantReader.FlattenNodes,
// AxisScaleSolver.CollectChildLayouts and SheetXmlWriter10.WriteSheetView call in their Count loops) under the name its other implementer ElementList
// gives it (GetItem(int)); here it is the list's int indexer.
internal partial class SegmentCollection
{
    CellItem IRecordCollection.GetItem(int index)
    {
        return this[index];
    }
}
