/*
 * Reads and writes a record made of a header and one long, recordValue. Before reading, the stream
 * is tested against the fixed header from CreateVersionedHeader, and a mismatch throws. Writing
 * emits the header and then the long, with no check.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class VersionedRecord : RecordBase2
{
    internal long recordValue;

    internal ActionModel header;

    internal VersionedRecord()
    {
        this.header = new ActionModel();
    }

    /// <summary>
    /// Unlike CreateReservedHeader, this expected header also sets uwv to 15, and its uwu value is
    /// 61453.
    /// </summary>
    public static ActionFlags CreateVersionedHeader()
    {
        ActionFlags result = new ActionFlags();
        result.uww(0);
        result.uwv(15);
        result.uwu((short)0);
        result.uwu(61453);
        result.uwt(4L);
        return result;
    }

    protected override void ReadVersioned(BinaryReader reader)
    {
        if (!ActionFlags.uwt(VersionedRecord.CreateVersionedHeader(), reader))
        {
            string aierror = PdfNamedAction.b("ê­­íµ§ï¾´ê®¹í¢£íµê¯°ì£±ê¯³ì€¶ê«ì“ã˜¬ä£¾ã·ã´®ã£ã±²ä¼¿ã»¥ã¶ã£håã½ã²‰ã±“ã·ã´©ã»™å§ãºã©·", 1);
            throw new Exception(aierror);
        }
        this.header.__n5feceb66ffc86f38d952786c(reader);
        // The long is read through BinaryHelpers.hvw and written back with hvv in WriteVersioned,
        // so both sides use one encoding.
        this.recordValue = BinaryHelpers.hvw(reader);
    }

    protected override void WriteVersioned(BinaryWriter writer)
    {
        this.header.__n06de973bb45531d52cdbd483(writer);
        BinaryHelpers.hvv(writer, this.recordValue);
    }
}
