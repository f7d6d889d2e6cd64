/// <summary>
/// Ten-byte packet tagged 0x856 with a fixed payload; its first two bytes repeat the tag in
/// little-endian order.
/// </summary>
internal class HelloPacket : PacketBase
{
    internal HelloPacket()
    {
        Tag(0x856);
        Size(10);
        data = new byte[10];
        data[0] = 0x56;
        data[1] = 8;
        data[4] = 0x64;
        data[6] = 2;
        data[8] = 0xAC;
        data[9] = 0xB1;
    }
}
