/*
 * Record with a fixed six-byte body: an unsigned 32-bit value then a signed 16-bit value, written
 * back in the order they were read.
 */
using System.IO;

internal class FixedRecord : RecordBase
{
    private uint longValue;

    private short shortValue;

    protected override void ReadFrom(BinaryReader reader)
    {
        longValue = reader.ReadUInt32();
        shortValue = reader.ReadInt16();
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        writer.Write(longValue);
        writer.Write(shortValue);
    }

    public FixedRecord()
    {
    }
}
