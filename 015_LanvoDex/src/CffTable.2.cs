/*
 * Reads a font table from a DocumentStream. The content pass seeks the reader to the offset
 * returned by hse(), reads a SizedContentSource as the top dictionary, and sets that source's
 * length from hse().
 */
#pragma warning disable

internal class CffTable : FontTable2
{
    public const string TableTag = "cff";
    public const string AlternateTableTag = "cff";
    private SizedContentSource topDict;
    public CffTable(DocumentStream stream, uint checksum, uint offset, uint length) : base(stream, checksum, offset, length)
    {
    }
    public SizedContentSource TopDict()
    {
        // hsg() is called before the field is returned. The field stays null until WriteContent
        // has assigned it.
        hsg();
        return topDict;
    }
    internal override void WriteTo(ByteReader writer)
    {
        base.hsd(writer);
    }
    protected override void WriteContent(ByteReader reader)
    {
        base.WriteContent(reader);
        reader.hsq((long)hse());
        topDict = (SizedContentSource)hsb().rxu().abei().__n4e07408562bedb8b60ce05c1();
        topDict.Length((long)hse());
    }
}
