/// <summary>
/// Holds the version code and table count of a big-endian font offset table. Read takes the code
/// and count, then makes three more absw reads whose values are dropped. Write emits code and
/// count, then three values derived from the count: searchRange starts at 1 and doubles while below
/// half the count, entrySelector counts the doublings, searchRange is then multiplied by 16, and
/// rangeShift is count × 16 minus searchRange. HasEntries is true only for a nonzero count with one
/// of the two version constants.
/// </summary>
internal class RecordHeader
{
    public ushort cells;

    public int code;

    private const int TrueTypeVersion = 65536;

    private const int OpenTypeVersion = 1330926671;

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasEntries()
    {
        return this.cells > 0 && (this.code == TrueTypeVersion || this.code == OpenTypeVersion);
    }

    public static RecordHeader Read(BigEndianReader reader)
    {
        RecordHeader header = new RecordHeader
        {
            code = reader.abss(),
            cells = reader.absw()
        };
        reader.absw();
        reader.absw();
        reader.absw();
        return header;
    }

    public void Write(ByteWriter writer)
    {
        writer.absn(this.code);
        writer.absm(this.cells);
        ushort entrySelector = 0;
        ushort searchRange = 1;
        for (; searchRange < this.cells >> 1; searchRange <<= 1)
        {
            entrySelector += 1;
        }
        searchRange <<= 4;
        ushort rangeShift = (ushort)(this.cells * 16 - searchRange);
        writer.absm(searchRange);
        writer.absm(entrySelector);
        writer.absm(rangeShift);
    }
}
