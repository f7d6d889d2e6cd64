/// <summary>
/// Stores the 16-bit value with its two bytes swapped, so a word read from a little-endian stream
/// holds the big-endian reading. For example, 0x0102 becomes 0x0201.
/// </summary>
internal struct BigEndianUInt16
{
    private ushort value;

    public static BigEndianUInt16 FromUInt16(ushort value)
    {
        return new BigEndianUInt16
        {
            value = (ushort)(((int)value & 0xFF) << 8 | ((int)value >> 8))
        };
    }

    /// <summary>
    /// Returns the stored word as it is, without swapping it back.
    /// </summary>
    public static ushort ToUInt16(BigEndianUInt16 value)
    {
        return value.value;
    }
}
