/*
 * Stores four 32-bit integers as a 16-byte record whose stream order (Second, Fourth, Third,
 * First) differs from the property order.
 */
using System.IO;
#pragma warning disable CS1591
partial class CounterRecord : RecordBase
{

    internal int First
    {
        get { return (this.firstValue); }
        set { this.firstValue = value; }
    }

    internal int Second
    {
        get { return (this.secondValue); }
        set { this.secondValue = value; }
    }

    internal int Third
    {
        get { return (this.thirdValue); }
        set { this.thirdValue = value; }
    }

    internal int Fourth
    {
        get { return (this.fourthValue); }
        set { this.fourthValue = value; }
    }

    protected override void ReadFields(BinaryReader reader)
    {
        // BinaryReader reads little-endian; WriteFields must keep this exact order, since the four
        // values carry no tags to tell them apart.
        this.Second = reader.ReadInt32();
        this.Fourth = reader.ReadInt32();
        this.Third = reader.ReadInt32();
        this.First = reader.ReadInt32();
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        writer.Write(this.Second);
        writer.Write(this.Fourth);
        writer.Write(this.Third);
        writer.Write(this.First);
    }

}
#pragma warning restore CS1591
