/// <summary>
/// Copies each entry of a source pair collection into itself and keeps the source, so MergeEntries
/// can later write changed values back to it.
/// </summary>
internal sealed class KeyValueCollection : PairEnumerable {
    private readonly PairEnumerable source;
    public KeyValueCollection(PairEnumerable A_0) {
        this.source = A_0;
        foreach (KeyValueEntry iCursor in A_0) {
            Add(iCursor.GetKey(), iCursor.GetValue());
        }
    }

    public void MergeEntries() {
        KeyValueEntry iCursor = default;
        KeyValueEntry iCursor2 = default;

        foreach (var iCursor1 in this) {
            iCursor = iCursor1;

            // Keys the source lacks are skipped, never inserted.
            if (!source.ContainsKey(iCursor.GetKey())) {
                continue;
            }

            iCursor2 = source.GetEntry(iCursor.GetKey());

            if (iCursor2.GetValue() == iCursor.GetValue()) {
                continue;
            }

            // Updates the source's existing entry in place.
            iCursor2.SetValue(iCursor.GetValue());
        }
    }
}
