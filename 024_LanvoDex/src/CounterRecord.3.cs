/*
 * Reads and writes four 32-bit integers as a fixed 16-byte block. The order in the stream is
 * Second, Fourth, Third, First, not the order of the properties.
 */
using System.IO;

internal partial class CounterRecord : RecordBase2
{
    internal int First
    {
        get { return this.first; }
        set { this.first = value; }
    }

    internal int Second
    {
        get { return this.second; }
        set { this.second = value; }
    }

    internal int Third
    {
        get { return this.third; }
        set { this.third = value; }
    }

    internal int Fourth
    {
        get { return this.fourth; }
        set { this.fourth = value; }
    }

    /// <summary>
    /// WriteCounters uses this same order, so a write followed by a read gives back the same
    /// values. Changing the order in one method without the other would swap fields on a round
    /// trip.
    /// </summary>
    protected override void ReadCounters(BinaryReader reader)
    {
        this.Second = reader.ReadInt32();
        this.Fourth = reader.ReadInt32();
        this.Third = reader.ReadInt32();
        this.First = reader.ReadInt32();
    }

    protected override void WriteCounters(BinaryWriter writer)
    {
        writer.Write(this.Second);
        writer.Write(this.Fourth);
        writer.Write(this.Third);
        writer.Write(this.First);
    }
}
