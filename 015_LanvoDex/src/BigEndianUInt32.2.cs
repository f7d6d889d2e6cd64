/// <summary>
/// Holds a uint with its four bytes reversed. FromUInt32 swaps them (0x11223344 is stored as
/// 0x44332211), ToUInt32 returns the stored value without swapping back, and ToBytes writes the
/// stored value high byte first (0x44, 0x33, 0x22, 0x11).
/// </summary>
internal struct BigEndianUInt32
{
    uint _offset;

    public static BigEndianUInt32 FromUInt32(uint value)
    {
        uint v = value;
        BigEndianUInt32 ret = new BigEndianUInt32();
        ret._offset = (v & 0xff) << 24 | (v & 0xff00) << 8 | (v & 0xff0000) >> 8 | v >> 24;
        return ret;
    }

    public static uint ToUInt32(BigEndianUInt32 value)
    {
        return value._offset;
    }

    public static byte[] ToBytes(BigEndianUInt32 value)
    {
        byte[] OwnBits = new byte[4];
        ulong val = value._offset;
        OwnBits[3] = (byte)(val & 0xFF);
        OwnBits[2] = (byte)((val >> 8) & 0xFF);
        OwnBits[1] = (byte)((val >> 0x10) & 0xFF);
        OwnBits[0] = (byte)((val >> 0x18) & 0xFF);
        return OwnBits;
    }
}
