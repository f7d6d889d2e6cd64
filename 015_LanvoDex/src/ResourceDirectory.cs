/// <summary>
/// Reads an int32 root offset and two uint16 values at cursor.StartOffset. A nonzero blockOffset
/// locates the root ResourceBlock relative to StartOffset; when it is zero, RootBlock stays null.
/// </summary>
class ResourceDirectory
{
    private int rootOffset;
    private ushort blockOffset;
    private ushort reserved;
    private ResourceBlock rootBlock;
    private ResourceBlock secondaryBlock;

    public int RootOffset { get { return rootOffset; } }

    public void Read(ReadCursor2 cursor, BigEndianReader2 reader)
    {
        reader.Seek(cursor.StartOffset);
        rootOffset = reader.ReadInt32();
        blockOffset = reader.ReadUInt16();
        reserved = reader.ReadUInt16();
        if (blockOffset > 0)
        {
            rootBlock = new ResourceBlock();
            rootBlock.Load(cursor.StartOffset, blockOffset, reader);
        }
    }
    public ResourceBlock RootBlock { get { return rootBlock; } }
}
