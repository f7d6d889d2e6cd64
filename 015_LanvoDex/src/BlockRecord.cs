/*
 * Reads and writes a record made of a packed header followed by exactly four bytes of data, after
 * first checking the stream against the expected header filter.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal partial class BlockRecord : RecordBase
{
    public BlockRecord()
    {
        data = new byte[4];
        header = new PackedHeader();
    }

    /// <summary>
    /// Expected header values are both shorts zero, int 61457 and long 4, and ReadBody throws when
    /// the stream does not match them.
    /// </summary>
    public static ValueFilter CreateHeader()
    {
        ValueFilter filter = new ValueFilter();

        filter.ResetSecondaryShort(0);
        filter.ResetPrimaryShort(0);
        filter.ResetInt(61457);
        filter.ResetLong(4L);
        return filter;
    }

    protected override void ReadBody(BinaryReader reader)
    {
        int messageId = 16;

        if (!ValueFilter.ReadAndMatch(CreateHeader(), reader))
        {
            throw new Exception(PdfNamedAction.b("", messageId));
        }

        header.__n5feceb66ffc86f38d952786c(reader);
        data = reader.ReadBytes(4);
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        header.__nf747870ae666c39b589f5778(writer);
        writer.Write(data);
    }
}
