/*
 * Reads and writes one six-byte record: an unsigned 32-bit key, then a signed 16-bit value, in the
 * same order both ways.
 */
using System.IO;

internal class GuideKeyRecord : RecordBase2
{
    private uint key;
    private short value;

    protected override void __na4ecdd704d258aa841bb3f9a(BinaryReader reader)
    {
        key = reader.ReadUInt32();
        value = reader.ReadInt16();
    }

    protected override void __na4ecdd704d258aa841bb3f9a(BinaryWriter writer)
    {
        writer.Write(key);
        writer.Write(value);
    }
}
