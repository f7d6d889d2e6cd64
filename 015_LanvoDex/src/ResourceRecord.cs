/*
 * Reads and writes a resource header: a 32-bit item count, eight zero bytes, then the channel
 * count and two private bytes.
 */
using System.IO;

class ResourceRecord : SerializableBase
{
    #region Members and constructor
    public int ItemCount { get; set; }
    public byte Channels { get; set; }
    public ChunkRecord2[] Items { get; set; }

    private byte other;
    private byte type;
    #endregion

    protected override void SerializeBody(BinaryReader reader)
    {
        ItemCount = reader.ReadInt32();
        reader.ReadBytes(8);
        Channels = reader.ReadByte();
        other = reader.ReadByte();
        type = reader.ReadByte();
        // Items gets one null slot per channel, and nothing here fills them.
        Items = new ChunkRecord2[Channels];
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write(ItemCount);
        writer.Write(0);
        writer.Write(0);

        writer.Write(Channels);
        writer.Write(other);
        writer.Write(type);
        // A zero byte follows type on write.
        writer.Write((byte)0);
    }
}
