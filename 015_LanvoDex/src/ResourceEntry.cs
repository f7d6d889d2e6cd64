/// <summary>
/// Named record at an offset from the entries area. Read takes three uint16 values there and, when
/// the first is nonzero, parses a ResourceGroup relative to this record's own position; otherwise
/// Group stays null.
/// </summary>
class ResourceEntry
{
    private ushort offset;
    private string name;
    private ushort groupOffset;
    private ushort value1;
    private ushort value2;
    private ResourceGroup group;

    public ResourceEntry(string name, ushort offset)
    {
        this.offset = offset;
        this.name = name;
    }
    public void Read(int baseOffset, BigEndianReader2 reader)
    {
        reader.Seek(baseOffset + offset);
        groupOffset = reader.ReadUInt16();
        value1 = reader.ReadUInt16();
        value2 = reader.ReadUInt16();
        if (groupOffset > 0)
        {
            group = new ResourceGroup(groupOffset);
            group.Read(baseOffset + offset, reader);
        }
    }
    public ResourceGroup Group { get { return group; } }
}
