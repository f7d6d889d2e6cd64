/*
 * Reads and writes a record made of a header block followed by a data offset. Reading first passes
 * a template built by CreateDefault and the reader to DefaultHeader.tok, and throws if that
 * returns false; only then are the header block and the offset read.
 */
using System;
using System.IO;

internal partial class DefaultHeaderRecord : RecordBase2
{
    internal DefaultHeaderRecord()
    {
        this.header = new HeaderBlock();
    }

    public static DefaultHeader CreateDefault()
    {
        DefaultHeader defaultHeader = new DefaultHeader();
        defaultHeader.ton(0);
        defaultHeader.tom(15);
        defaultHeader.tol((short)0);
        defaultHeader.tol(61453);
        defaultHeader.tok(4L);
        return defaultHeader;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        if (!DefaultHeader.tok(CreateDefault(), reader))
        {
            throw new Exception("#420A040601082d example.");
        }

        this.header.__n19581e27de7ced00ff1ce50b(reader);
        this.dataOffset = BinaryCodec.hmx(reader);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        // Field order mirrors ReadFields: header block first, then the data offset.
        this.header.__n19581e27de7ced00ff1ce50b(writer);
        BinaryCodec.hmw(writer, this.dataOffset);
    }
}
