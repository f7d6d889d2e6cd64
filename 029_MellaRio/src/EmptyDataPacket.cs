internal class EmptyDataPacket : PacketBase
{
    internal EmptyDataPacket()
    {
        Tag(425);
    }
    internal void ClearPayload()
    {
        Size(0x57);
        data = new byte[] { };
    }
}
