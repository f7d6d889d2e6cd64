// The offset table at the start of a TrueType file (sfnt version, number of tables, searchRange, entrySelector,
// rangeShift), under the name its one caller gives it (PackageWriter.WriteTo: PacketLength = the version the writer
// was made with, EntryCount = the number of tables, WriteTo). Held by no folder under this name; the readable twins
// are 024 ObjectTableWriter's FileHeader (Version, TableCount) and 024 SearchHeader.Write (the same five fields).
internal class XmpPacketHeader
{
    public int PacketLength;
    public ushort EntryCount;

    public void WriteTo(BinaryOutput writer)
    {
        writer.Write(this.PacketLength);
        writer.WriteShort(this.EntryCount);
        ushort entrySelector = 0;
        ushort searchRange = 1;
        while (searchRange <= this.EntryCount >> 1)
        {
            entrySelector++;
            searchRange <<= 1;
        }
        searchRange <<= 4;
        writer.WriteShort(searchRange);
        writer.WriteShort(entrySelector);
        writer.WriteShort(this.EntryCount * 16 - searchRange);
    }
}
