/*
 * Serializes a record as a header field list followed by an Extent. Reading checks the header
 * against the one CreateHeader builds and throws if it does not match, then reads the field list
 * and the Extent. Writing emits the header fields and the Extent, then seeks back and rewrites the
 * header with the measured length.
 */
using System;
using System.IO;

internal class TableRecord : Serializable
{
    private Extent span;
    private FieldList items;

    internal Extent Span
    {
        get { return this.span; }
        set { this.span = value; }
    }

    internal FieldList Items
    {
        get { return this.items; }
        set { this.items = value; }
    }

    public TableRecord()
    {
        this.items = new FieldList();
    }

    public static RecordHeader CreateHeader()
    {
        RecordHeader header = new RecordHeader();
        header.ᜃ(3);
        header.ᜁ(0xf122);
        return header;
    }

    protected override void ReadFrom(BinaryReader reader)
    {
        int messageKey = 12;
        if (!RecordHeader.ᜀ(CreateHeader(), reader))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        }
        this.Items.ᜉ(reader);
        this.Span = new Extent((int) this.Items.ᜁ(), (int) this.Items.ᜃ());
        this.Span.ᜉ(reader);
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        this.Items = CreateHeader().ᜁ();
        this.Items.ᜀ((short) this.Span.ᜀ().Count);
        long position = writer.BaseStream.Position;
        this.Items.ᜉ(writer);
        this.Span.ᜉ(writer);
        long endPosition = writer.BaseStream.Position;
        writer.BaseStream.Position = position;
        // The stored length is the number of bytes written from the header start to the end, minus
        // 8; seeking back requires a seekable stream.
        this.Items.ᜀ((endPosition - position) - 8L);
        this.Items.ᜉ(writer);
        writer.BaseStream.Position = endPosition;
    }
}
