/// <summary>
/// Gives an ArrayList an indexer typed as StoredRecord, which hides the base indexer.
/// </summary>
internal class RecordList2 : System.Collections.ArrayList {
    public new StoredRecord this[int index] {
        get {
            // An element that is not a StoredRecord throws InvalidCastException here.
            return (StoredRecord)base[index];
        }
        set {
            base[index] = value;
        }
    }
}
