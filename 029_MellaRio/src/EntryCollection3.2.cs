/// <summary>
/// Keeps EntryCursor objects and raw byte arrays in one inner list. The indexer casts every item to
/// EntryCursor, so it suits only slots filled by AddEntry.
/// </summary>
internal class EntryCollection3 : System.Collections.CollectionBase {
    internal Worksheet3 host;
    internal EntryCollection3(Worksheet3 host) {
        this.host = host;
    }
    public EntryCursor this[int index] {
        get {
            return (EntryCursor)InnerList[index];
        }
    }
    internal void AddEntry(EntryCursor entry) {
        InnerList.Add(entry);
    }
    internal void AddBytes(byte[] data) {
        InnerList.Add(data);
    }
    internal void RemoveEntry(EntryCursor entry) {
        InnerList.Remove(entry);
    }
}
