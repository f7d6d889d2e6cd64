/*
 * Serializes a container record: a header followed by optional resources, fonts, contents, forms,
 * actions and graphics state children, in that order. Read throws unless the stream matches the
 * header from CreateHeader, reads the header, then creates and reads each child only when the
 * stream matches that child type's header. Write writes the header and each non-null child, then
 * goes back and rewrites the header.
 */
using System;
using LanvoDex.Actions;

internal partial class CompositeRecord2 : RecordBase
{
    public static KeyCollection2 CreateHeader()
    {
        KeyCollection2 key;
        key = new KeyCollection2();
        key.SetAltShort((short)0xf);
        key.SetShort(0x0);
        key.SetInt(0xf002);
        return key;
    }
    protected override void Read(System.IO.BinaryReader reader)
    {
        int messageId;
        messageId = 0xc;
        if (!KeyCollection2.MatchesStream(CompositeRecord2.CreateHeader(), reader))
        {
            throw new Exception(PdfNamedAction.b("", messageId));
        }
        this.header.__n5feceb66ffc86f38d952786c(reader);
        // Optional children are tried once each, in this fixed order, so a child stored ahead of
        // one it should follow is not read; a child whose header does not match keeps its current
        // value.
        if (KeyCollection2.MatchesStream(TaggedRecord2.CreateHeader(), reader))
        {
            this.resources = new TaggedRecord2();
            this.resources.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(HeaderRecord.CreateDefault(), reader))
        {
            this.fonts = new HeaderRecord();
            this.fonts.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(HeaderRecord3.BuildHeader(), reader))
        {
            this.contents = new HeaderRecord3();
            this.contents.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(ContainerRecord2.CreateDefault(), reader))
        {
            this.forms = new ContainerRecord2();
            this.forms.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(RecordReader2.ReadRecord(reader), reader))
        {
            this.actions = new RecordReader2();
            this.actions.__n5feceb66ffc86f38d952786c(reader);
        }
        if (KeyCollection2.MatchesStream(GraphicsStateRecord.aoic(), reader))
        {
            this.graphicsState = new GraphicsStateRecord();
            this.graphicsState.aoic(reader);
        }
    }
    protected override void Write(System.IO.BinaryWriter writer)
    {
        long start, end;
        // The header is rebuilt from CreateHeader, so a header read earlier is not reused.
        this.header = CompositeRecord2.CreateHeader().BuildKey();
        start = writer.BaseStream.Position;
        this.header.__n06de973bb45531d52cdbd483(writer);
        if (this.resources != null)
        {
            this.resources.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.fonts != null)
        {
            this.fonts.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.contents != null)
        {
            this.contents.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.forms != null)
        {
            this.forms.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.actions != null)
        {
            this.actions.__n06de973bb45531d52cdbd483(writer);
        }
        if (this.graphicsState != null)
        {
            this.graphicsState.aoic(writer);
        }
        // Once all children are written, seeks back to start and rewrites the header after passing
        // end - start - 8 to ykl; for example a 120-byte span gives 112. Setting Position needs a
        // seekable stream.
        end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        this.header.ykl(end - start - (long)0x8);
        this.header.__n06de973bb45531d52cdbd483(writer);
        writer.BaseStream.Position = end;
    }
    public CompositeRecord2()
    {
        this.header = new ByteBuffer6();
    }
}
