/*
 * Holds a binary table of count+1 unsigned 32-bit offsets followed by count 6-byte RecordHeader2
 * records. Parse fills it from a byte array and ReadChunks fills it from a stream. Both derive the
 * entry count from the byte length and reset both arrays first, so a zero length leaves them null.
 * GetSize reports the byte length the arrays represent, and the accessors return the arrays
 * themselves.
 */
using System;
using System.IO;
using WelriTec;

[CLSCompliant(false)]
internal class ChunkTable : BinaryRecord
{
    private uint[] offsets;
    private RecordHeader2[] chunks;

    internal ChunkTable()
    {
    }

    internal ChunkTable(byte[] data) : base(data)
    {
    }

    internal ChunkTable(byte[] data, int offset) : base(data, offset)
    {
    }

    internal ChunkTable(byte[] data, int offset, int length) : base(data, offset, length)
    {
    }

    internal ChunkTable(Stream stream, int length) : base(stream, length)
    {
    }

    internal override void Parse(byte[] data, int offset, int length)
    {
        if (data == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 12));
        }
        if (offset < 0 || offset > data.Length - 1)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        }
        if (length < 0 || length + offset > data.Length)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 12));
        }
        chunks = null;
        offsets = null;
        if (length == 0)
        {
            return;
        }
        // Each entry takes a 4-byte offset plus a 6-byte record, and one extra trailing offset
        // adds 4 bytes; for length 34, count is 3, giving 16 offset bytes and 18 record bytes.
        int count = (length - 4) / 10;
        offsets = new uint[count + 1];
        chunks = new RecordHeader2[count];
        int offsetsSize = (count + 1) * 4;
        Buffer.BlockCopy(data, 0, offsets, 0, offsetsSize);
        offset += offsetsSize;
        for (int i = 0; i < count; i++)
        {
            chunks[i] = new RecordHeader2(data, offset);
            offset += 6;
        }
    }

    internal override void ReadChunks(Stream stream, int length)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 7));
        }
        if (length < 0)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 7));
        }
        chunks = null;
        offsets = null;
        if (length == 0)
        {
            return;
        }
        int count = (length - 4) / 10;
        offsets = new uint[count + 1];
        chunks = new RecordHeader2[count];
        int offsetsSize = (count + 1) * 4;
        byte[] buffer = new byte[offsetsSize];
        stream.Read(buffer, 0, offsetsSize);
        Buffer.BlockCopy(buffer, 0, offsets, 0, offsetsSize);
        // The same buffer is reused for every 6-byte record, so it is enlarged when the offset
        // block was smaller than one record.
        if (offsetsSize < 6)
        {
            buffer = new byte[6];
        }
        for (int i = 0; i < count; i++)
        {
            stream.Read(buffer, 0, 6);
            chunks[i] = new RecordHeader2(buffer, 0, 6);
        }
    }

    internal uint[] Offsets()
    {
        return offsets;
    }

    internal RecordHeader2[] Chunks()
    {
        return chunks;
    }

    /// <summary>
    /// Inverse of the count formula used by the readers: 3 chunks give 4 * 4 + 3 * 6 = 34 bytes.
    /// </summary>
    internal override int GetSize()
    {
        int size = 0;
        if (offsets != null)
        {
            size += offsets.Length * 4;
        }
        if (chunks != null)
        {
            size += 6 * chunks.Length;
        }
        return size;
    }
}
