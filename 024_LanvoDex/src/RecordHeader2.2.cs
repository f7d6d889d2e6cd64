/*
 * Reads and writes a record made of a HeaderSegment followed by a ViewportSize. ReadFields first
 * checks the stream against the default buffer from CreateDefault. It then reads the header and
 * builds a viewport sized from two header values before reading it. WriteFields writes both parts,
 * then seeks back to rewrite the header with the length of what was written, and returns to the
 * end.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class RecordHeader2 : RecordBase
{
    private ViewportSize viewport;
    private HeaderSegment header;

    public RecordHeader2()
    {
        // The viewport is not created here. WriteFields calls GetViewport().agab(), so SetViewport
        // or ReadFields must run first.
        header = new HeaderSegment();
    }

    internal ViewportSize GetViewport()
    {
        return viewport;
    }

    internal void SetViewport(ViewportSize value)
    {
        viewport = value;
    }

    internal HeaderSegment GetHeader()
    {
        return header;
    }

    internal void SetHeader(HeaderSegment value)
    {
        header = value;
    }

    public static ValueBuffer CreateDefault()
    {
        ValueBuffer buffer = new ValueBuffer();
        buffer.vmv(3);
        buffer.vmt(61451);
        return buffer;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        if (!ValueBuffer.vms(CreateDefault(), reader))
        {
            throw new Exception(PdfNamedAction.b("", 18));
        }
        GetHeader().__n5feceb66ffc86f38d952786c(reader);
        this.SetViewport(new ViewportSize((int)GetHeader().xsr(), (int)GetHeader().xsp()));
        GetViewport().__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        // The header is rebuilt from a fresh default on every write, so header contents loaded by
        // ReadFields are not reused.
        this.SetHeader(CreateDefault().vmt());
        GetHeader().xsq((short)GetViewport().agab().Count);
        long start = writer.BaseStream.Position;
        GetHeader().__n06de973bb45531d52cdbd483(writer);
        GetViewport().__n06de973bb45531d52cdbd483(writer);
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // The stored length is the bytes written minus 8; for example, 40 bytes written gives 32.
        // Moving Position back needs a seekable stream, because .NET streams that cannot seek
        // throw NotSupportedException.
        GetHeader().xsq(end - start - 8L);
        GetHeader().__n06de973bb45531d52cdbd483(writer);
        writer.BaseStream.Position = end;
    }
}
