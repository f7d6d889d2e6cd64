/// <summary>
/// Header with version, count and flags words, followed by an array of TableRecord2 entries.
/// </summary>
internal struct FontTableHeader
{
    public ushort version;
    public ushort count;
    public ushort flags;
    public TableRecord2[] records;
}
