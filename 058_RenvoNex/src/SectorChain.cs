/*
 * Reads and writes a table of 4-byte sector numbers. Up to 109 entries sit in a header area at
 * offset 76, and the rest go into a chain of large blocks in which each block's last entry links
 * to the next. ExtractStream collects the entries into an ItemCollection3. WriteSectorChain writes
 * consecutive numbers and reports the chain's start and block count. Both use BlockMath's current
 * block size.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

class SectorChain
{
    public SectorChain()
    {
    }

    internal static ItemCollection3 ExtractStream(Stream stream, int headerCount, uint firstSector, int sectorCount)
    {
        MemoryStream result = new MemoryStream();
        byte[] buffer = new byte[BlockMath.BlockSize];
        stream.Position = 76;
        int length = Math.Min(headerCount, 109) * BlockMath.EntrySize;
        stream.Read(buffer, 0, length);
        result.Write(buffer, 0, length);
        uint sector = firstSector;
        for (int i = 0; i < sectorCount; i++)
        {
            stream.Position = BlockMath.BlockToOffset(sector, true);
            stream.Read(buffer, 0, BlockMath.BlockSize);
            // At 512-byte blocks, 127 entries (508 bytes) are kept, and bytes 508 to 511, read
            // little-endian, give the next block.
            int count = BlockMath.MaxIndex * BlockMath.EntrySize;
            result.Write(buffer, 0, count);
            sector = (uint)(buffer[count] | ((uint)buffer[count + 1] << 8) | ((uint)buffer[count + 2] << 16) | ((uint)buffer[count + 3] << 24));
        }
        return new ItemCollection3(result);
    }

    internal static void WriteSectorChain(Stream stream, uint firstSector, int count, out uint chainStart, out int chainCount)
    {
        uint sector = firstSector;
        BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
        long position = stream.Position;
        stream.Position = 76;
        int headerCount = Math.Min(count, 109);
        for (int i = 0; i < headerCount; i++)
        {
            writer.Write(sector);
            sector++;
        }
        BlockMath.AlignWriter(writer);
        stream.Position = position;
        int remaining = count - headerCount;
        if (remaining <= 0)
        {
            // No chain blocks are needed, so the start is set to the same end marker that follows
            // the last chain block.
            chainStart = 4294967294;
            chainCount = 0;
            return;
        }
        chainStart = BlockMath.OffsetToBlock(stream.Position, true);
        chainCount = 0;
        while (remaining > 0)
        {
            int entries = Math.Min(remaining, BlockMath.MaxIndex);
            for (int i = 0; i < entries; i++)
            {
                writer.Write(sector);
                sector++;
            }
            BlockMath.AlignWriter(writer);
            remaining -= entries;
            chainCount++;
            // Steps back over the final padding slot and overwrites it with the link, which is the
            // current block number plus one. For example, 300 entries at 512 bytes give 109 in the
            // header, then 127 and 64 in two blocks, so chainCount is 2.
            stream.Position -= 4;
            if (remaining <= 0)
                writer.Write(4294967294u);
            else
                writer.Write(BlockMath.OffsetToBlock(stream.Position, true) + 1u);
        }
    }
}
