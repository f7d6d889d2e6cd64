/// <summary>
/// Builds a fixed ten-byte record of type 2134 whose payload is set entirely in the constructor.
/// </summary>
internal class PresetPacket : PacketBase
{
    internal PresetPacket()
    {
        SetRecordType((short)2134);
        SetLength(10);
        Data = new byte[10];
        Data[0] = 86;
        Data[1] = 8;
        Data[4] = 100;
        Data[6] = 2;
        Data[8] = 172;
        Data[9] = 177;
    }
}
