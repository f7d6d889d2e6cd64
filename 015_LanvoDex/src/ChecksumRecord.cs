/*
 * Reads and writes a fixed body of a 32-bit unsigned value followed by a 16-bit signed flags
 * field, in the same order both ways.
 */
using System.IO;

internal class ChecksumRecord : SerializableBase
{
    #region 构造函数和字段

    private uint checksum;
    private short flags;

    #endregion

    protected override void SerializeBody(BinaryReader reader)
    {
        checksum = reader.ReadUInt32();
        flags = reader.ReadInt16();
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write(checksum);
        writer.Write(flags);
    }
}
