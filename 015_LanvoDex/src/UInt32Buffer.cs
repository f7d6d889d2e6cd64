/*
 * Keeps a growable list of unsigned 32-bit values and converts it to and from a stream of 4-byte
 * little-endian integers. Values are stored boxed in an ArrayList, so the indexer casts them back
 * to uint.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class UInt32Buffer
{
    private readonly ArrayList values;

    internal UInt32Buffer()
    {
        this.values = new ArrayList();
    }

    internal UInt32Buffer(Stream stream)
    {
        this.values = new ArrayList();
        stream.Position = 0L;
        // Rewinds to the start and reads Length/4 values, so 1 to 3 trailing bytes are ignored.
        // For example, a 10-byte stream gives 2 values.
        this.ReadFrom(stream, ((int) stream.Length) / 4);
    }

    internal uint this[uint index]
    {
        get
        {
            return (uint) this.values[(int) index];
        }
        set
        {
            // The index must be below Count, or the ArrayList throws.
            this.values[(int) index] = value;
        }
    }

    internal int Count()
    {
        return this.values.Count;
    }

    internal void ReadFrom(Stream stream, int count)
    {
        // The encoding matters only for string reads, which are not used here. Each ReadUInt32
        // consumes 4 bytes and throws at the end of the stream.
        BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
        uint i = 0;
        while (i < count)
        {
            this.values.Add(reader.ReadUInt32());
            i++;
        }
    }

    internal MemoryStream ToStream()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
        uint i = 0;
        while (i < this.values.Count)
        {
            writer.Write(this[i]);
            i++;
        }
        // Position is left at the end of the written data, so a caller must rewind before reading.
        return stream;
    }

    internal void Add(uint value)
    {
        this.values.Add(value);
    }
}
