/// <summary>
/// Fixed 64-byte record with tag 426, filled with constant values.
/// </summary>
internal partial class HandshakePacket : PacketBase
{
    public HandshakePacket()
    {
        Tag(426);
        Size(64);
    }

    internal void BuildHandshake()
    {
        // Bytes left unassigned stay zero; the last four bytes are set to 0xFF.
        data = new byte[64];
        data[0] = 82;
        data[1] = 26;
        data[2] = 251;
        data[3] = 131;
        data[4] = 117;
        data[5] = 0;
        data[6] = 174;
        data[7] = 70;
        data[8] = 142;
        data[9] = 162;
        data[10] = 36;
        data[11] = 108;
        data[12] = 94;
        data[13] = 6;
        data[14] = 56;
        data[15] = 108;
        data[16] = 1;
        data[20] = 100;
        data[24] = 64;
        data[28] = 3;
        data[32] = 60;
        data[38] = 33;
        data[42] = 15;
        data[60] = byte.MaxValue;
        data[61] = byte.MaxValue;
        data[62] = byte.MaxValue;
        data[63] = byte.MaxValue;
    }
}
