/*
 * Stores four 32-bit integers and serializes them as 16 bytes, which are read back in the same
 * First-to-Fourth order in which they are written.
 */
using System.IO;

internal class IntQuadRecord : RecordBase
{
    private int first;
    private int second;
    private int third;
    private int fourth;

    internal int First
    {
        get { return first; }
        set { first = value; }
    }

    internal int Second
    {
        get { return second; }
        set { second = value; }
    }

    internal int Third
    {
        get { return third; }
        set { third = value; }
    }

    internal int Fourth
    {
        get { return fourth; }
        set { fourth = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        // The field order here must match Write; BinaryReader takes each value as four
        // little-endian bytes, so swapping lines would mix up the fields.
        First = reader.ReadInt32();
        Second = reader.ReadInt32();
        Third = reader.ReadInt32();
        Fourth = reader.ReadInt32();
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(First);
        writer.Write(Second);
        writer.Write(Third);
        writer.Write(Fourth);
    }

    public IntQuadRecord()
    {
    }
}
