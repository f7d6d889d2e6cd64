/// <summary>
/// Byte block stored behind a signed 16-bit length; the reader constructor and WritePrefixed use
/// this same layout.
/// </summary>
internal class PrefixedByteBlock : ByteBlock {
    internal PrefixedByteBlock() {
    }

    internal PrefixedByteBlock(byte[] data) : base(data) {
    }

    internal PrefixedByteBlock(System.IO.BinaryReader reader) {
        int length = reader.ReadInt16();
        Data = reader.ReadBytes(length);
    }

    internal void WritePrefixed(System.IO.BinaryWriter writer) {
        writer.Write((short)Data.Length);
        writer.Write(Data);
    }
}
