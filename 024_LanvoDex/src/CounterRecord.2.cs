/*
 * Holds four integers as a 16-byte body of little-endian Int32 values, stored in the order Second,
 * Fourth, Third, First by both ReadBody and WriteBody.
 */
using System.IO;

internal class CounterRecord :
      RecordBase
{
    internal int First { get; set; }

    internal int Second { get; set; }

    internal int Third { get; set; }

    internal int Fourth { get; set; }

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        // Keep this order in step with WriteBody.
        Second = reader.ReadInt32();
        Fourth = reader.ReadInt32();
        Third = reader.ReadInt32();
        First = reader.ReadInt32();
    }

    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        writer.Write(Second);
        writer.Write(Fourth);
        writer.Write(Third);
        writer.Write(First);
    }

    public CounterRecord()
    {
    }
}
