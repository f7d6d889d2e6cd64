/*
 * Reads and writes a record made of a header and four reserved bytes. Reading first tests the
 * stream against the fixed header from CreateReservedHeader, then reads the header and the bytes,
 * while writing emits just the header and bytes.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ReservedRecord : RecordBase2
{
    private ActionModel header;
    private byte[] reserved;

    public ReservedRecord()
    {
        this.reserved = new byte[4];
        this.header = new ActionModel();
    }

    public static ActionFlags CreateReservedHeader()
    {
        ActionFlags result = new ActionFlags();
        result.uww(0);
        result.uwu((short)0);
        result.uwu(61457);
        result.uwt(4L);
        return result;
    }

    protected override void ReadReserved(BinaryReader reader)
    {
        // Reading stops here with an Exception unless ActionFlags.uwt returns true for the
        // expected header and this reader.
        if (!ActionFlags.uwt(ReservedRecord.CreateReservedHeader(), reader))
        {
            string aierror = PdfNamedAction.b("ê­­íµ§ï¾´ê®¹í¢£íµê¯°ì£±ê¯³ì€¶ê«ì“ã˜¬ä£¾ã·ã´®ã£ã±²ä¼¿ã»¥ã¶ã£håã½ã²‰ã±“ã·ã´©ã»™å§ãºã©·", 18);
            throw new Exception(aierror);
        }
        this.header.__n5feceb66ffc86f38d952786c(reader);
        // ReadBytes returns fewer than 4 bytes at the end of the stream, and WriteReserved then
        // writes that shorter array as it is.
        this.reserved = reader.ReadBytes(4);
    }

    protected override void WriteReserved(BinaryWriter writer)
    {
        this.header.__n06de973bb45531d52cdbd483(writer);
        writer.Write(this.reserved);
    }
}
