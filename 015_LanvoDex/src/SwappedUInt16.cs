/// <summary>
/// FromUShort stores a 16-bit value with its bytes exchanged, so 0x1234 is kept as 0x3412, and
/// ToUShort returns that swapped form unchanged.
/// </summary>
internal struct SwappedUInt16 {
    private ushort sht;

    public static SwappedUInt16
    FromUShort(ushort value) {
        return new SwappedUInt16() {
            sht = (ushort)(((value & 0xFF) << 8) |
                                           (value >> 8))
        };
    }

    public static ushort ToUShort(SwappedUInt16 value) {
        return value.sht;
    }
}
