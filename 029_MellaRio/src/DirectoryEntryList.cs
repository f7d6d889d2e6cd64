/// <summary>
/// Keeps a compound file's directory entries in slot order, either empty or decoded from a byte
/// array with one entry per 128-byte record. New entries go into the first slot whose type is
/// Invalid, or else they are appended. WriteEntries serializes every slot in list order, so list
/// position equals record position in the output.
/// </summary>
internal class DirectoryEntryList {
    public System.Collections.Generic.List<DirectoryEntry> Entries {
        get {
            return entries;
        }
    }
    private System.Collections.Generic.List<DirectoryEntry> entries = new System.Collections.Generic.List<DirectoryEntry>();
    public DirectoryEntryList() {
    }
    public DirectoryEntryList(byte[] data) {
        int stringId = 3;
        if (data == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringId));
        }
        int offset = 0;
        int length = data.Length;
        entries = new System.Collections.Generic.List<DirectoryEntry>();
        int index = 0;
        // An array whose length is not a multiple of 128 fails on its partial tail: 300 bytes
        // decode records at 0 and 128, then offset 256 leaves only 44 bytes and the entry
        // constructor throws.
        while (offset < length) {
            entries.Add(new DirectoryEntry(data, offset, index));
            offset += 128;
            index++;
        }
    }
    public int FindUnusedIndex() {
        int result = -1;
        int count = entries.Count;
        for (int i = 0; i < count; i++) {
            DirectoryEntry entry = entries[i];
            if (entry.ObjectType == DirectoryEntry.EntryType.Invalid) {
                result = i;
                break;
            }
        }
        return result;
    }
    internal void SetEntry(DirectoryEntry entry) {
        int index = FindUnusedIndex();
        if (index >= 0) {
            entries[index] = entry;
            entry.Index = index;
            return;
        }
        // An appended entry keeps the Index it was built with.
        entries.Add(entry);
    }
    public void WriteEntries(System.IO.Stream stream) {
        int stringId = 9;
        if (stream == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringId));
        }
        int count = entries.Count;
        for (int i = 0; i < count; i++) {
            DirectoryEntry entry = entries[i];
            entry.WriteTo(stream);
        }
    }
}
