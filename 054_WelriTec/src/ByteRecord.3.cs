/// <summary>
/// Gives a byte array a binary form with a length prefix: the reader constructor reads a 16-bit
/// length and then that many bytes, and Write emits the ᜃ() array the same way.
/// </summary>
internal class ByteRecord : ht
{
    internal ByteRecord()
    {
    }

    internal ByteRecord(byte[] data)
        : base(data)
    {
    }

    internal ByteRecord(System.IO.BinaryReader reader)
    {
        int length = reader.ReadInt16();
        ᜀ(reader.ReadBytes(length));
    }

    internal void Write(System.IO.BinaryWriter writer)
    {
        writer.Write((short)ᜃ().Length);
        writer.Write(ᜃ());
    }
}
