internal class SingleBytePacket : PacketBase
{
    /// <summary>
    /// Two-byte body with tag 4129; only the first byte is set, the second stays zero.
    /// </summary>
    internal SingleBytePacket(byte A_0)
    {
        Tag(4129);
        Size(2);
        data = new byte[2];
        data[0] = A_0;
    }
}
