/*
 * Holds four 32-bit integers and reads and writes them as one fixed record of four Int32 values
 * through the RecordBase2 Deserialize and Serialize overrides.
 */
using System.IO;

internal class FourCounters : RecordBase2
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

    protected override void Deserialize(BinaryReader reader)
    {
        // The stream order is Second, Fourth, Third, First, not the declaration order. Serialize
        // writes the same order, so changing one method without the other breaks round-tripping.
        Second = reader.ReadInt32();
        Fourth = reader.ReadInt32();
        Third = reader.ReadInt32();
        First = reader.ReadInt32();
    }

    protected override void Serialize(BinaryWriter writer)
    {
        writer.Write(Second);
        writer.Write(Fourth);
        writer.Write(Third);
        writer.Write(First);
    }

    public FourCounters()
    {
    }
}
