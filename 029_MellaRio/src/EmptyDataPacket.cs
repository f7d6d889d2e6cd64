internal class EmptyDataPacket : PacketBase
{
    internal EmptyDataPacket()
    {
        ftx(425);
    }
    internal void ClearPayload()
    {
        ftt(0x57);
        ftp = new byte[] { };
    }
}
