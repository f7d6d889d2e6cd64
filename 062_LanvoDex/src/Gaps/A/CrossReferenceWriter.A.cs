// The cross-reference offset table of the Paper PDF writer's CrossReferenceWriter (062 LanvoDex.Asp.8: new OffsetTable(),
// SetItem(objectId, streamPosition) as each object is written, SetItem(0, 0) for the free head entry, Count() for the
// /Size and the entry loop, GetItem(id) per xref line). The compiled global OffsetTable is 062 InternalDelegates' delegate
// (the Paper font renderer's FontTables.Offsets), so the table is nested here, where the writer's own name binds to it.
// Written from its callers.
internal partial class CrossReferenceWriter
{
    private class OffsetTable
    {
        private readonly System.Collections.Generic.List<int> items = new System.Collections.Generic.List<int>();

        // object number -> byte offset; the table grows to the highest object number written (gaps read 0)
        public void SetItem(int index, int offset)
        {
            while (items.Count <= index)
                items.Add(0);
            items[index] = offset;
        }

        public int GetItem(int index)
        {
            return items[index];
        }

        public int Count()
        {
            return items.Count;
        }
    }
}
