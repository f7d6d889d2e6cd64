/// <summary>
/// Reads a uint16 tag and a signed 16-bit value at the group start plus its own offset, and exposes
/// only Value.
/// </summary>
class ResourceItem
{
    private ushort offset;
    private ushort tag;
    private short value;
    public ResourceItem(ushort offset)
    {
        this.offset = offset;
    }
    public void Read(int baseOffset, BigEndianReader2 reader)
    {
        reader.Seek(baseOffset + offset);
        tag = reader.ReadUInt16();
        value = reader.ReadInt16();
    }
    public short Value { get { return value; } }
}
