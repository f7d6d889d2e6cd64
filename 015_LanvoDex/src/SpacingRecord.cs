/*
 * Stores one short spacing value, read and written through BinaryHelper and followed by 12 bytes
 * that are skipped on read and written as zeros.
 */
using System.IO;

internal partial class SpacingRecord : RecordBase
{
    internal short Spacing
    {
        get
        {
            return xam;
        }
        set
        {
            xam = value;
        }
    }

    protected override void Read(BinaryReader reader)
    {
        Spacing = BinaryHelper.hme(reader);
        reader.ReadBytes(12);
    }

    protected override void Write(BinaryWriter writer)
    {
        BinaryHelper.hme(writer, Spacing);
        writer.Write(new byte[12]);
    }
}
