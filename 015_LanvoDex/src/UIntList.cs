/*
 * Keeps unsigned 32-bit integers in an ArrayList and moves them to and from streams as four-byte
 * values, read from a rewound stream by the constructor and written in order by ToStream.
 */
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

#pragma warning disable CS1591

internal class UIntList
{
    private readonly ArrayList items = new ArrayList();

    internal UIntList()
    {
    }

    internal UIntList(Stream stream)
    {
        stream.Position = 0L;
        // Integer division by four drops trailing bytes that do not fill a value; a 10-byte stream
        // yields two values.
        this.Load(stream, (int)stream.Length / 4);
    }

    internal uint this[uint index]
    {
        get
        {
            return (uint)this.items[(int)index];
        }
        set
        {
            this.items[(int)index] = value;
        }
    }

    [SpecialName]
    internal int Count()
    {
        return this.items.Count;
    }

    internal void Load(Stream stream, int count)
    {
        BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
        for (int i = 0; i < count; i++)
            this.items.Add(reader.ReadUInt32());
    }

    internal MemoryStream ToStream()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
        for (uint num = 0u; (long)((ulong)num) < this.items.Count; num += 1u)
        {
            writer.Write(this[num]);
        }
        // The stream is returned positioned after the last written value, so a reader must rewind
        // it first.
        return stream;
    }

    internal void Add(uint value)
    {
        this.items.Add(value);
    }
}
