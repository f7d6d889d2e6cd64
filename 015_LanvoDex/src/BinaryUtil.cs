/// <summary>
/// Static helpers for bit flags, little-endian byte conversion, population count and reading or
/// writing unsigned integers through the signed BinaryReader and BinaryWriter calls; readers widen
/// into the next larger signed type and writers narrow back by casting.
/// </summary>
internal class BinaryUtil {
    private BinaryUtil() {
    }

    public static int SetFlag(int value, int mask, bool on) {
        if (on)
            return value | mask;
        else
            return value & (~mask);
    }

    public static byte[] GetBytes(uint value) {
        // Lowest byte first, so 0x11223344 becomes { 0x44, 0x33, 0x22, 0x11 }.
        return new byte[] { (byte)(value & 0xFF), (byte)((value >> 8) & 0xFF), (byte)((value >> 16) & 0xFF), (byte)((value >> 24) & 0xFF) };
    }

    public static byte[] GetBytes(float value) {
        uint ui = (uint)value;
        return GetBytes(ui);
    }

    internal enum ByteOrder {
        LittleEndian = 1,
        BigEndian = 0x02
    }

    /// <summary>
    /// Sums bits in pairs, then nibbles, bytes, and up to 32-bit halves; the masks clear the sign
    /// bits that the arithmetic shift brings in, so 11 (binary 1011) gives 3 and -1 gives 64.
    /// </summary>
    public static int BitCount(long value) {
        value = (value & 0x5555555555555555L) + ((value >> 1) & 0x5555555555555555L);
        value = (value & 0x3333333333333333L) + ((value >> 2) & 0x3333333333333333L);
        value = (value & 0x0f0f0f0f0f0f0f0fL) + ((value >> 4) & 0x0f0f0f0f0f0f0f0fL);
        value = (value & 0x00ff00ff00ff00ffL) + ((value >> 8) & 0x00ff00ff00ff00ffL);
        value = (value & 0x0000ffff0000ffffL) + ((value >> 16) & 0x0000ffff0000ffffL);
        value = (value & 0x00000000ffffffffL) + ((value >> 32) & 0x00000000ffffffffL);

        return (int)value;
    }

    public static long ReadUInt32(System.IO.BinaryReader reader) {
        // Masking the sign-extended int gives the unsigned value, so a stored -1 returns
        // 4294967295.
        return (reader.ReadInt32() & 0xffffffffL);
    }

    public static int ReadUInt16(System.IO.BinaryReader reader) {
        // A stored -2 comes back as 65534.
        return ((reader.ReadInt16() & 0xffff));
    }

    public static short ReadUInt8(System.IO.BinaryReader reader) {
        return (short)((reader.ReadByte() & 0xff));
    }

    public static void WriteUInt32(System.IO.BinaryWriter writer, long value) {
        // Only the low 32 bits of value are written.
        writer.Write((int)value);
    }

    public static void WriteUInt16(System.IO.BinaryWriter writer, int value) {
        writer.Write((short)value);
    }

    public static void WriteUInt8(System.IO.BinaryWriter writer, short value) {
        writer.Write((byte)value);
    }

    public static byte[] GetBytes(short value) {
        return new byte[] { (byte)(value & 0xFF), (byte)((value >> 8) & 0xFF) };
    }
}
