/*
 * Converts between block numbers and byte offsets using one block size shared by every caller,
 * which SetBlockSize changes globally, and pads writers out to block boundaries.
 */
using System.IO;

class BlockMath
{
    internal enum BlockSizeKind
    {
        Small = 512,
        Large = 4096
    }

    internal const int BlockBytes = 64;
    internal const int EntrySize = 4;
    private static int blockSize = 512;

    public BlockMath()
    {
    }

    /// <summary>
    /// Large blocks skip one leading block, so at 512 bytes block 3 maps to offset 2048. Small
    /// blocks are a fixed 64 bytes each.
    /// </summary>
    internal static long BlockToOffset(uint block, bool large)
    {
        if (large)
            return (block + 1u) * BlockSize;
        return block * BlockBytes;
    }

    internal static uint OffsetToBlock(long offset, bool large)
    {
        if (large)
            return (uint)(offset / BlockSize - 1L);
        return (uint)(offset / BlockBytes);
    }

    /// <summary>
    /// Each write adds four bytes, so this loop ends only if the position starts at a multiple of
    /// four.
    /// </summary>
    internal static void AlignWriter(BinaryWriter writer)
    {
        while (writer.BaseStream.Position % BlockSize != 0L)
            writer.Write(uint.MaxValue);
    }

    internal static void SetBlockSize(BlockSizeKind size)
    {
        blockSize = (int)size;
    }

    internal static int BlockSize
    {
        get { return blockSize; }
    }

    internal static int EntriesPerBlock
    {
        get { return BlockSize / EntrySize; }
    }

    internal static int MaxIndex
    {
        get { return EntriesPerBlock - 1; }
    }
}
