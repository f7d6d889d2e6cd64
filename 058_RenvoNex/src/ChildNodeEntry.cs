// One column of a .pst table context (a TCOLDESC): the property tag, the offset and size of its
// value in a row, and the bit that marks the cell as present. PstWriter builds them as
// (tag, offset, size, bit); the readers call the parts Tag()/nio(), nin(), nim(), nil(), and the
// GetTag(), the tag's halves PropertyId()/niq() and PropertyType()/nip().
internal class ChildNodeEntry
{
    private readonly uint tag;
    private readonly ushort offset;
    private readonly byte size;
    private readonly byte bit;

    public ChildNodeEntry(uint tag, int offset, int size, int bit)
    {
        this.tag = tag;
        this.offset = (ushort)offset;
        this.size = (byte)size;
        this.bit = (byte)bit;
    }

    // From the 8 stored bytes read as one little-endian number: tag (4 bytes), offset (2), size
    // (1), bit (1).
    public ChildNodeEntry(ulong raw)
        : this((uint)(raw & 0xFFFFFFFFul), (int)((raw >> 32) & 0xFFFF), (int)((raw >> 48) & 0xFF), (int)(raw >> 56))
    {
    }

    public uint Tag()
    {
        return tag;
    }

    public uint nio()
    {
        return tag;
    }

    public uint GetTag()
    {
        return tag;
    }

    public ushort nin()
    {
        return offset;
    }

    public byte nim()
    {
        return size;
    }

    public byte nil()
    {
        return bit;
    }

    public ushort PropertyId()
    {
        return (ushort)(tag >> 16);
    }

    public ushort niq()
    {
        return (ushort)(tag >> 16);
    }

    public SocketOption PropertyType()
    {
        return (SocketOption)(tag & 0xFFFF);
    }

    public SocketOption nip()
    {
        return (SocketOption)(tag & 0xFFFF);
    }
}
