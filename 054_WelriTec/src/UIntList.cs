/*
 * Keeps a growable list of uint values in an ArrayList and converts it to and from a stream of
 * 4-byte little-endian integers written in index order.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

[DefaultMember("Item")]
internal class UIntList
{
    private readonly ArrayList values = new ArrayList();

    internal UIntList()
    {
    }

    internal UIntList(Stream stream)
    {
        stream.Position = 0L;
        // Rewinds first and reads Length / 4 whole values, so a 10-byte stream yields 2 values and
        // its last 2 bytes are ignored.
        Load(stream, (int) stream.Length / 4);
    }

    [SpecialName]
    internal uint GetValue(uint index)
    {
        // Elements are boxed uint, so the unbox cast needs a uint element, and an index at or past
        // the count throws ArgumentOutOfRangeException.
        return (uint) this.values[(int) index];
    }

    [SpecialName]
    internal void SetValue(uint index, uint value)
    {
        this.values[(int) index] = value;
    }

    [SpecialName]
    internal int GetCount()
    {
        return this.values.Count;
    }

    internal void Load(Stream stream, int count)
    {
        // The encoding affects only string reads, not the ReadUInt32 calls made here.
        BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
        for (int i = 0; i < count; i++)
        {
            this.values.Add(reader.ReadUInt32());
        }
    }

    internal MemoryStream ToStream()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
        for (uint i = 0; i < this.values.Count; i++)
        {
            writer.Write(this.GetValue(i));
        }
        // The returned stream is left positioned at its end, so a caller must rewind it before
        // reading.
        return stream;
    }

    internal void Add(uint value)
    {
        this.values.Add(value);
    }
}
