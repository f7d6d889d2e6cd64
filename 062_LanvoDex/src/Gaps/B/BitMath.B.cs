// The byte-order swaps 015 BinaryValueReader calls (held by no folder): its BinaryReader reads little-endian, the values are
// big-endian, so each is returned with its bytes reversed (ReverseBytes for uint/short/ushort, ReverseBytesSigned for int/long).
internal static partial class BitMath
{
    internal static uint ReverseBytes(uint value)
    {
        return (value & 0x000000FFu) << 24 | (value & 0x0000FF00u) << 8 | (value & 0x00FF0000u) >> 8 | (value & 0xFF000000u) >> 24;
    }

    internal static ushort ReverseBytes(ushort value)
    {
        return (ushort)((value & 0x00FF) << 8 | (value & 0xFF00) >> 8);
    }

    internal static short ReverseBytes(short value)
    {
        return (short)ReverseBytes((ushort)value);
    }

    internal static int ReverseBytesSigned(int value)
    {
        return (int)ReverseBytes((uint)value);
    }

    internal static long ReverseBytesSigned(long value)
    {
        ulong bits = (ulong)value;
        return (long)((ulong)ReverseBytes((uint)bits) << 32 | ReverseBytes((uint)(bits >> 32)));
    }
}
