/*
 * Reads and writes a record made of a packed header followed by a payload. Reading first checks
 * the stream against the template from CreateEntry and throws on a mismatch, then reads the header
 * and the payload. Writing builds a fresh header from that same template.
 */
using System;
using System.IO;

internal partial class ActionRecord : RecordBase
{
    public static ValueFilter CreateEntry()
    {
        ValueFilter a = new ValueFilter();
        a.ResetSecondaryShort(0); a.ResetPrimaryShort((short)0); a.ResetInt(61456); a.ResetLong(4L);
        return a;
    }
    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        int key = 11;
        if (!ValueFilter.ReadAndMatch(CreateEntry(), reader))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        else
        {
            Header2.__n5feceb66ffc86f38d952786c(reader); Payload = BinaryHelper.hmf(reader);
        }
    }
    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        System.IO.BinaryWriter b = writer;
        (Header2 = CreateEntry().BuildEntry()).__nf747870ae666c39b589f5778(b);
        BinaryHelper.hme(b, Payload);
    }
    public ActionRecord()
    {
        Header2 = new PackedHeader();
    }
}
