/// <summary>
/// Converts between block indices and file offsets, either in fixed 64-byte units or in a
/// process-wide active size. The active size starts at 512 and can be switched to 4096 through
/// SetActiveSize. Every conversion, padding call and unit count reads that shared value, so
/// SetActiveSize must run before any work that depends on it.
/// </summary>
internal class BlockSizing
{
    internal const int BaseBlockSize = 0x40;
    internal const int SizeDivisor = 4;
    private static int activeSize;

    internal static long ToFileOffset(uint index, bool useActiveSize)
    {
        if (useActiveSize)
        {
            // Active-size offsets are shifted by one block. With the default size, index 0 maps to
            // offset 512, and ToBlockIndex subtracts the one again (512 / 512 - 1 = 0).
            return ((index + 1U) * GetActiveSize());
        }
        return (index * 0x40U);
    }

    internal static uint ToBlockIndex(long offset, bool useActiveSize)
    {
        if (useActiveSize)
        {
            return (uint) ((offset / (GetActiveSize())) - 1L);
        }
        return (uint) (offset / 0x40L);
    }

    internal static void PadToBoundary(System.IO.BinaryWriter writer)
    {
        // Writes 0xFFFFFFFF words until the stream position is a multiple of the active size.
        while ((writer.BaseStream.Position % (GetActiveSize())) != 0L)
        {
            writer.Write(uint.MaxValue);
        }
    }

    internal static void SetActiveSize(Size size)
    {
        activeSize = (int) size;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal static int GetActiveSize()
    {
        return activeSize;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal static int GetUnitCount()
    {
        // Counts 4-byte units per block: 512 gives 128 units, so GetMaxIndex returns 127.
        return (GetActiveSize() / 4);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal static int GetMaxIndex()
    {
        return (GetUnitCount() - 1);
    }

    static BlockSizing()
    {
        activeSize = 0x200;
    }

    internal enum Size
    {
        Version3 = 0x200,
        Version4 = 0x1000
    }
}
