/*
 * Field record whose body is kept as an uninterpreted byte array, read using the length held by
 * the base and written back unchanged.
 */
using System.IO;

internal class RawBytesRecord : BinaryFieldBase
{
    private byte[] rawData;

    /// <summary>
    /// rawData stays null until Read fills it.
    /// </summary>
    internal RawBytesRecord(int type, int len) : base(type, len)
    {
    }

    internal RawBytesRecord(int type, byte[] data) : base(type, data.Length)
    {
        rawData = data;
    }

    internal override void Read(BinaryReader reader)
    {
        // BinaryReader.ReadBytes can return fewer bytes than requested when the stream ends early.
        rawData = reader.ReadBytes(GetLength());
    }

    internal override void Write(BinaryWriter writer)
    {
        writer.Write(rawData);
    }

    internal byte[] GetData()
    {
        return rawData;
    }
}
