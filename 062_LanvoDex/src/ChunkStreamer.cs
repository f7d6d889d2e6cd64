/*
 * Reads and writes a table of uint sector numbers kept partly in the header, from byte 76 for up
 * to 109 entries, and partly in a chain of 512-byte blocks, each ending in a 4-byte link to the
 * next block. ReadChunks joins both parts into one UIntTable, and WriteChunks fills both parts
 * with consecutive numbers and records the chain in the header.
 */
using System;
using System.IO;
using System.Text;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

/// <summary>
/// Reads and writes the chained sector index blocks of a compound file.
/// </summary>
class ChunkStreamer
{
    private ChunkStreamer()
    {
    }

    static internal UIntTable ReadChunks(Stream stream, int count, uint firstSector, int extraCount)
    {
        MemoryStream cs = new MemoryStream();
        byte[] bytes = new byte[sizeof(uint) * 128];
        stream.Position = 19 * sizeof(uint);
        // Only the header's first 109 entries are read here; any entries beyond that come from the
        // chained blocks.
        int len1 = Math.Min(count, 109) * 4;
        stream.Read(bytes, 0, len1);
        cs.Write(bytes, 0, len1);
        uint nbat = firstSector;
        int idx = 0;
        // a chain cannot hold more blocks than the stream has sectors
        long sectorLimit = stream.Length / 512;
        // Each pass keeps 508 bytes (127 entries) of a block and takes the next block number from
        // its last 4 bytes, read little-endian.
        while (idx < extraCount && idx < sectorLimit)
        {
            stream.Position = sprᤥ.ᜀ(nbat, true);
            stream.Read(bytes, 0, 512);
            int len2 = 512 - sizeof(uint);
            cs.Write(bytes, 0, len2);
            nbat = (uint)bytes[len2] | ((uint)bytes[len2 + 1] << 8) | ((uint)bytes[len2 + 2] << 16) | ((uint)bytes[len2 + 3] << 24);
            idx++;
        }
        return new UIntTable(cs);
    }

    static internal void WriteChunks(Stream stream, uint firstSector, int count, CompoundFileHeader header)
    {
        uint ofs = firstSector;
        BinaryWriter cs = new BinaryWriter(stream, Encoding.Unicode);
        long oldpos = stream.Position;

        // entries held in the header
        stream.Position = 19 * 4;

        int len1 = Math.Min(count, 109);
        for (int i = 0; i < len1; i++)
        {
            cs.Write(ofs);
            ofs++;
        }
        sprᤥ.ᜀ(cs);

        stream.Position = oldpos;
        int len2 = count - len1;
        // When every entry fits in the header, no block is written and the header gets the
        // 0xFFFFFFFE end marker.
        if (len2 <= 0)
        {
            header.DifatSectorCount = 0xFFFFFFFE;
            header.TrailerOffset = 0;
            return;
        }

        header.DifatSectorCount = sprᤥ.ᜀ(stream.Position, true);
        header.TrailerOffset = 0;

        // write the rest of the blocks
        while (len2 > 0)
        {
            // With count 300, 109 entries go in the header, then blocks of 127 and 64 entries
            // follow, leaving TrailerOffset at 2.
            int len3 = Math.Min(len2, 127);
            for (int i = 0; i < len3; i++)
            {
                cs.Write(ofs);
                ofs++;
            }
            sprᤥ.ᜀ(cs);
            len2 = len2 - len3;
            header.TrailerOffset++;

            // step back to the last 4 bytes of the block
            stream.Position = stream.Position - 4;

            // After stepping back, this write replaces the block's last 4 bytes with either the
            // end marker or a link derived from the current position.
            if (len2 <= 0)
            {
                // write trailing block sentinel
                cs.Write(0xFFFFFFFE);
            }
            else
            {
                uint nextblk = sprᤥ.ᜀ(stream.Position, true) + 1;
                cs.Write(nextblk);
            }
        }
    }
}

#pragma warning restore 1591
