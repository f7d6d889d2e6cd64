/*
 * Reads and writes a container record framed by a header that must match a marker of version 3 and
 * record type 61451. On read, the marker is checked, then the header is read, and its instance and
 * length values size the RecordCollection that is read next. On write, the header is rebuilt from
 * the marker with its instance set to the item count, a provisional header and the items are
 * written, and then the writer seeks back to rewrite the header with the real length. This needs a
 * seekable stream.
 */
using LanvoDex.Actions;

class MetafileRecord : RecordBase2
{
    internal RecordCollection Size
    {
        get { return size; }
        set { size = value; }
    }

    internal HeaderBlock Header
    {
        get { return header; }
        set { header = value; }
    }

    public static DefaultHeader CreateMarker()
    {
        DefaultHeader marker = new DefaultHeader();
        marker.SetVersion(3);
        marker.SetRecordType(61451);
        return marker;
    }

    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        // Input whose header does not match the marker is rejected before anything is read into
        // this record.
        if (!DefaultHeader.Matches(CreateMarker(), reader))
        {
            throw new System.Exception(PdfNamedAction.GetString("", 16));
        }
        Header.Read(reader);
        this.Size = new RecordCollection((System.Int32)Header.GetInstance(), (System.Int32)Header.GetLength());
        Size.Read(reader);
    }

    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        // Any header held from an earlier read is replaced, so only the marker values and the
        // fields set below are written.
        this.Header = CreateMarker().ToHeader();
        Header.SetInstance((System.Int16)Size.GetItems().Count);
        // The start position is kept so the header can be rewritten after the body size is known.
        System.Int64 start = writer.BaseStream.Position;
        Header.Write(writer);
        Size.Write(writer);
        System.Int64 end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // Length counts only the bytes after the 8-byte header; start 100 and end 150 give 42.
        Header.SetLength(end - start - 8L);
        Header.Write(writer);
        writer.BaseStream.Position = end;
    }

    public MetafileRecord()
    {
        header = new HeaderBlock();
    }

    RecordCollection size;
    HeaderBlock header;
}
