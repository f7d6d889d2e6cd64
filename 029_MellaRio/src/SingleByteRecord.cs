/// <summary>
/// Holds an 18-byte tag-4125 payload, zero except the given byte at offset 0.
/// </summary>
internal class SingleByteRecord : PacketBase {
    internal SingleByteRecord(byte value) {
        Tag(4125);
        Size(18);
        data = new byte[18];
        data[0] = value;
    }
}
