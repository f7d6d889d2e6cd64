/// <summary>
/// Builds a fixed 12-byte record of type 2137 whose byte 4 starts at 1; SetFlag(true) clears it and
/// SetFlag(false) leaves it unchanged.
/// </summary>
internal class HeaderRecord2 : PacketBase
{
    internal HeaderRecord2()
    {
        SetRecordType(2137);
        SetLength(12);
        Data = new byte[GetLength()];
        Data[0] = 89;
        Data[1] = 8;
        Data[4] = 1;
    }

    internal void SetFlag(bool A_0)
    {
        if (A_0)
        {
            Data[4] = 0;
        }
    }
}
