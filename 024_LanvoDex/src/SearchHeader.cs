/// <summary>
/// Holds a font file header's version tag and table count, and reads and writes the binary-search
/// fields that follow them in the sfnt layout.
/// </summary>
internal class SearchHeader {
    private const int TrueTypeVersion = 65536;
    private const int OpenTypeVersion = 1330926671;
    public ushort Count;
    public int Magic;

    public bool IsValid {
        get {
            if (Magic != TrueTypeVersion && Magic != OpenTypeVersion) {
                return false;
            }
            return Count > 0;
        }
    }

    public static SearchHeader Read(BinaryInput reader) {
        SearchHeader header = new SearchHeader();
        header.Magic = reader.ReadInt32();
        header.Count = reader.ReadUInt16();
        // The three stored search fields are skipped because Write recomputes them from Count.
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        return header;
    }

    public void Write(BigEndianWriter2 writer) {
        writer.WriteInt32(Magic);
        writer.WriteUInt16(Count);
        ushort entrySelector = 0;
        ushort searchRange = 1;
        // Finds the largest power of two not above Count and counts the doublings in
        // entrySelector. For example, Count 5 ends at 4 with entrySelector 2, which gives
        // searchRange 64 and rangeShift 80 - 64 = 16.
        while (searchRange <= Count >> 1) {
            entrySelector++;
            searchRange <<= 1;
        }
        searchRange <<= 4;
        ushort rangeShift = (ushort)(Count * 16 - searchRange);
        writer.WriteUInt16(searchRange);
        writer.WriteUInt16(entrySelector);
        writer.WriteUInt16(rangeShift);
    }

    public SearchHeader() {
    }
}
