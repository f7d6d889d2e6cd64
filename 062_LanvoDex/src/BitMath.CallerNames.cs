// The byte-order swaps 015 BinaryValueReader calls under these names: the project's own swaps are 015 BitUtilities.SwapBytes.
internal static partial class BitMath
{
    internal static uint ReverseBytes(uint value) => BitUtilities.SwapBytes(value);
    internal static ushort ReverseBytes(ushort value) => BitUtilities.SwapBytes(value);
    internal static short ReverseBytes(short value) => BitUtilities.SwapBytes(value);
    internal static int ReverseBytesSigned(int value) => BitUtilities.SwapBytes(value);
    internal static long ReverseBytesSigned(long value) => BitUtilities.SwapBytes(value);
}
