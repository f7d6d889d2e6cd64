/*
 * Keeps an ordered list of 32-bit unsigned values. It can load them from a stream as consecutive
 * 4-byte little-endian integers and write them back the same way. Entries are stored boxed in an
 * ArrayList. The uint indexer casts to int to reach them.
 */
using System.Collections;
using System.IO;
using System.Text;

internal class UIntList
{
    private readonly ArrayList items = new ArrayList();
    internal UIntList()
    {
    }
    internal UIntList(Stream stream)
    {
        stream.Position = 0L;
        // The count is the length divided by 4, so trailing bytes are ignored. For example, a
        // 10-byte stream gives 2 entries.
        this.Load(stream, (int)stream.Length / 4);
    }
    internal void Load(Stream stream, int count)
    {
        BinaryReader binaryReader = new BinaryReader(stream, Encoding.Unicode);
        int i = 0;
        while (i < count)
        {
            this.items.Add(binaryReader.ReadUInt32());
            i++;
        }
    }
    internal MemoryStream ToStream()
    {
        MemoryStream memoryStream = new MemoryStream();
        BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.Unicode);
        uint num = 0u;
        while (num < this.items.Count)
        {
            binaryWriter.Write(this[num]);
            num += 1u;
        }
        // The returned stream is left positioned at its end, so a reader must reset Position
        // first.
        return memoryStream;
    }
    internal void Add(uint value)
    {
        this.items.Add(value);
    }
    internal uint this[uint index]
    {
        get
        {
            // The unboxing cast works because Add and Load only ever store uint values.
            return (uint)this.items[(int)index];
        }
        set
        {
            this.items[(int)index] = value;
        }
    }
    // the entry at an index, the next sector of a chain (CompoundDocument2.ReadStream and ValidateSectorTable follow chains with it)
    internal uint GetAt(uint index)
    {
        return this[index];
    }
    internal int Count
    {
        get
        {
            return this.items.Count;
        }
    }
}
