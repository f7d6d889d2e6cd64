/// <summary>
/// Reads a directory header of one 32-bit word and four 16-bit values, then EntryCount ObjectRefs
/// entries of 16 bytes each from the same stream. For example, a count of 3 consumes 12 + 48 = 60
/// bytes. version is stored as read, the 16-bit values are wrapped through
/// BigEndianUInt16.FromUInt16, and only EntryCount and Entries are visible outside the class.
/// </summary>
internal class TableDirectory {
    private uint version;
    internal BigEndianUInt16 EntryCount;
    private BigEndianUInt16 searchRange;
    private BigEndianUInt16 entrySelector;
    private BigEndianUInt16 rangeShift;
    internal ObjectRefs[] Entries;
    internal void ReadFrom(System.IO.Stream stream) {
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        version = reader.ReadUInt32();
        EntryCount = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        searchRange = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        entrySelector = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        rangeShift = BigEndianUInt16.FromUInt16(reader.ReadUInt16());
        Entries = new ObjectRefs[BigEndianUInt16.ToUInt16(EntryCount)];
        for (int i = 0; i < BigEndianUInt16.ToUInt16(EntryCount); i++) {
            ObjectRefs entry = new ObjectRefs();
            entry.ReadFrom(stream);
            Entries[i] = entry;
        }
    }
}
