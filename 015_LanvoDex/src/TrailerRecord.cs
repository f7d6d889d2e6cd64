/*
 * Reads and writes a trailer: the stream must first match the expected header filter, and then a
 * packed header and a size value follow.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal partial class TrailerRecord : RecordBase
{
    internal TrailerRecord()
    {
        header = new PackedHeader();
    }

    public static ValueFilter CreateHeader()
    {
        ValueFilter filter = new ValueFilter();

        filter.ResetSecondaryShort(0);
        // Unlike BlockRecord's filter, this one also calls AddSecondaryShort(15) after the reset
        // and expects int 61453.
        filter.AddSecondaryShort(15);
        filter.ResetPrimaryShort(0);
        filter.ResetInt(61453);
        filter.ResetLong(4L);

        return filter;
    }

    protected override void ReadBody(BinaryReader reader)
    {
        int messageId = 4;

        if (!ValueFilter.ReadAndMatch(CreateHeader(), reader))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }

        header.__n5feceb66ffc86f38d952786c(reader);
        size = BinaryHelper.hmf(reader);
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        header.__nf747870ae666c39b589f5778(writer);
        BinaryHelper.hme(writer, size);
    }
}
