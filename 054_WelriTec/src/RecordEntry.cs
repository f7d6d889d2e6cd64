/*
 * Reads and writes a record made of a 34-byte header and a table of 2-byte units counted by
 * header.ghy. The record then has a 2-byte count with a table of 4-byte entries, and another
 * 2-byte count with a table of 8-byte entries. The size method and Serialize cover the same parts
 * in the same order. A read without keepCounts remembers the first two counts. A read with
 * keepCounts substitutes those remembered counts for the ones in the stream.
 */
using System;
using System.IO;
using Spire.CompoundFile.Doc;

internal class RecordEntry : ByteBlock
{
    internal RecordHeader header = new RecordHeader();

    internal BufferTable buffer = new BufferTable();
    internal ushort firstCount = 0;

    internal OffsetTable offsetTable = new OffsetTable();
    internal ushort secondCount = 0;
    internal LengthTable lengthTable = new LengthTable();
    private ushort savedBufferCount = 0;
    private ushort savedFirstCount = 0;

    internal override int __n5feceb66ffc86f38d952786c()
    {
        // The sum is 34 header bytes, the buffer, a 2-byte count, the offset table, another 2-byte
        // count and the length table. It must equal what Serialize writes.
        return 34 + buffer.oxh() + 2 + offsetTable.oyz() + 2 + lengthTable.__n5feceb66ffc86f38d952786c();
    }

    public void __n5feceb66ffc86f38d952786c(Stream input, bool keepCounts)
    {
        byte[] headerBytes = new byte[34];
        input.Read(headerBytes, 0, 34);
        BinarySerializer.sgf().sgf(headerBytes, header);
        if (keepCounts)
        {
            // The remembered count also drives the read below, so the stream is consumed by it
            // rather than by the stored value. Before any read without keepCounts, this count is
            // zero.
            header.ghy = savedBufferCount;
        }
        else
        {
            savedBufferCount = header.ghy;
        }

        // Each buffer unit is 2 bytes, so a ghy of 5 reads 10 bytes.
        byte[] data = new byte[header.ghy * 2];
        input.Read(data, 0, data.Length);
        buffer.oxj(data);
        // The header array is reused here to hold the 2-byte count.
        input.Read(headerBytes, 0, 2);
        firstCount = BitConverter.ToUInt16(headerBytes, 0);
        if (keepCounts)
        {
            firstCount = savedFirstCount;
        }
        else
        {
            savedFirstCount = firstCount;
        }

        // Each offset entry is 4 bytes, so a count of 3 reads 12 bytes.
        data = new byte[firstCount * 4];
        input.Read(data, 0, data.Length);
        offsetTable.__n5feceb66ffc86f38d952786c(data);
        input.Read(headerBytes, 0, 2);
        // Unlike the other two counts, this one is never remembered or replaced.
        secondCount = BitConverter.ToUInt16(headerBytes, 0);
        data = new byte[secondCount * 8];
        input.Read(data, 0, data.Length);
        lengthTable.__n5feceb66ffc86f38d952786c(data);
    }

    /// <summary>
    /// Returns the number of bytes written. The target needs at least the size computed above,
    /// starting from offset.
    /// </summary>
    internal override int Serialize(byte[] target, int offset)
    {
        BinarySerializer.sgf().sgf(header, target, offset, 34);
        int written = 34;
        offset += 34;
        int size = buffer.oxj(target, offset);
        offset += size;
        written += size;
        BitConverter.GetBytes(firstCount).CopyTo(target, offset);
        offset += 2;
        written += 2;
        size = offsetTable.__n5feceb66ffc86f38d952786c(target, offset);
        offset += size;
        written += size;
        BitConverter.GetBytes(secondCount).CopyTo(target, offset);
        offset += 2;
        written += 2;
        size = lengthTable.__n5feceb66ffc86f38d952786c(target, offset);
        offset += size;
        written += size;
        return written;
    }

    internal override void __n5feceb66ffc86f38d952786c(byte[] data, int offset)
    {
        // This overload always throws.
        throw new Exception(ClipboardData.b("", 1));
    }
}
