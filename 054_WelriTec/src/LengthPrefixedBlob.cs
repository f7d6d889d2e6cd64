/// <summary>
/// Stores a byte array framed by an Int16 length: the reader constructor reads the count and then
/// that many bytes, and WriteTo writes them in the same order.
/// </summary>
internal class LengthPrefixedBlob : hy
{
    internal LengthPrefixedBlob()
    {
    }

    internal LengthPrefixedBlob(byte[] data)
        : base(data)
    {
    }

    internal LengthPrefixedBlob(System.IO.BinaryReader reader)
    {
        int length = reader.ReadInt16();
        ᜀ(reader.ReadBytes(length));
    }

    internal void WriteTo(System.IO.BinaryWriter writer)
    {
        writer.Write((short)ᜃ().Length);
        writer.Write(ᜃ());
    }
}
