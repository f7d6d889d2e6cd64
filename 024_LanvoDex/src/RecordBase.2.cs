/*
 * Reads and writes a record laid out as a header followed by two longs, Size then Offset, both
 * going through BinaryHelpers. Reading fills the header first and checks it before either long is
 * read. Writing emits the same three parts in the same order but does no check.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class RecordBase : RecordBase2
{
    private ActionModel header;
    private long size;
    private long offset;

    public ActionModel Header
    {
        get { return this.header; }
    }

    public long Size
    {
        get { return this.size; }
        set { this.size = value; }
    }

    public long Offset
    {
        get { return this.offset; }
        set { this.offset = value; }
    }

    protected virtual void ValidateHeader()
    {
        if (this.Header.xem() != 0
            || this.Header.xek() != 61460
            || this.Header.xej() != 0
            || this.Header.xel() != 8L)
        {
            string aierror = PdfNamedAction.b("ê´ââ±§ï¾´ê®¹í¢£íµê·¸ë¥·ê¦®í­ê§¿ì§©í§ë¡·ì¬·ã·£ä®¸ä¦«ã¾­ã»¤ã»¤ã²©ã¾¬ã»¢ã³½í³¤", 11);
            throw new Exception(aierror);
        }
    }

    protected override void ReadRecord(BinaryReader reader)
    {
        this.Header.__n5feceb66ffc86f38d952786c(reader);
        // Checking here, before Size and Offset, means a header that does not match throws before
        // any more of the stream is read.
        this.ValidateHeader();
        this.Size = BinaryHelpers.hvw(reader);
        this.Offset = BinaryHelpers.hvw(reader);
    }

    protected override void WriteRecord(BinaryWriter writer)
    {
        this.Header.__n06de973bb45531d52cdbd483(writer);
        BinaryHelpers.hvv(writer, this.Size);
        BinaryHelpers.hvv(writer, this.Offset);
    }
}
