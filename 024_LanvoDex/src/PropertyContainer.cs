/*
 * Reads and writes a container record. The stream must start with the container's own tag. Then
 * come a header that is always present, an optional entry, a trailer that is always present, a
 * text record whose presence the trailer decides, and up to nine optional records. Reading creates
 * each optional record only when its tag is next in the stream. Writing emits every non-null
 * record in the same order. It then seeks back and rewrites the header with the byte length of
 * what followed it.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class PropertyContainer : RecordBase2
{
    public HeaderRecord Header
    {
        get { return this.header; }
        set { this.header = value; }
    }

    public EntryRecord Entry
    {
        get { return this.entry; }
        set { this.entry = value; }
    }

    public TrailerRecord Trailer
    {
        get { return this.trailer; }
        set { this.trailer = value; }
    }

    public TextRecord Text
    {
        get { return this.text; }
        set { this.text = value; }
    }

    public NumberRecord Number
    {
        get { return this.number; }
        set { this.number = value; }
    }

    public ArrayRecord Array
    {
        get { return this.array; }
        set { this.array = value; }
    }

    public ListRecord List
    {
        get { return this.list; }
        set { this.list = value; }
    }

    public StreamRecord Stream
    {
        get { return this.stream; }
        set { this.stream = value; }
    }

    public NameRecord Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public DictionaryRecord Dictionary
    {
        get { return this.dictionary; }
        set { this.dictionary = value; }
    }

    public ReferenceRecord Reference
    {
        get { return this.reference; }
        set { this.reference = value; }
    }

    public ArrayRecord ExtraArray
    {
        get { return this.extraArray; }
        set { this.extraArray = value; }
    }

    public ListRecord ExtraList
    {
        get { return this.extraList; }
        set { this.extraList = value; }
    }

    /// <summary>
    /// The tag has version 15, instance 0 and type 61444. ReadProperties checks for this tag first,
    /// and WriteProperties turns it into the header.
    /// </summary>
    public static TagMap CreateTagMap()
    {
        TagMap result = new TagMap();
        result.SetVersion(15);
        result.SetInstance(0);
        result.SetType(61444);
        return result;
    }

    protected override void ReadProperties(BinaryReader reader)
    {
        // If the container tag is not next, reading stops with an exception before the header or
        // any sub-record is read.
        if (!TagMap.IsNext(CreateTagMap(), reader))
        {
            throw new Exception(PdfNamedAction.Decode("", 14));
        }
        this.Header.Read(reader);
        if (TagMap.IsNext(EntryRecord.CreateTagMap(), reader))
        {
            this.Entry = new EntryRecord();
            this.Entry.Read(reader);
        }
        // The trailer is read unconditionally. It must come after the header and the optional
        // entry, because its flags decide whether a text record follows.
        this.Trailer.Read(reader);
        // Text has no tag check: it is read only when the trailer says text is present and not
        // hidden. WriteProperties only checks Text != null, so Text must stay null whenever the
        // trailer says there is no text. Otherwise the written bytes will not read back the same
        // way.
        if (this.Trailer.HasText() && !this.Trailer.IsTextHidden())
        {
            this.Text = new TextRecord();
            this.Text.Read(reader);
        }
        if (TagMap.IsNext(NumberRecord.CreateTagMap(), reader))
        {
            this.Number = new NumberRecord();
            this.Number.Read(reader);
        }
        if (TagMap.IsNext(ArrayRecord.CreateTagMap(), reader))
        {
            this.Array = new ArrayRecord();
            this.Array.Read(reader);
        }
        if (TagMap.IsNext(ListRecord.CreateTagMap(), reader))
        {
            this.List = new ListRecord();
            this.List.Read(reader);
        }
        if (TagMap.IsNext(StreamRecord.CreateTagMap(), reader))
        {
            this.Stream = new StreamRecord();
            this.Stream.Read(reader);
        }
        if (TagMap.IsNext(NameRecord.CreateTagMap(), reader))
        {
            this.Name = new NameRecord();
            this.Name.Read(reader);
        }
        if (TagMap.IsNext(DictionaryRecord.CreateTagMap(), reader))
        {
            this.Dictionary = new DictionaryRecord();
            this.Dictionary.Read(reader);
        }
        if (TagMap.IsNext(ReferenceRecord.CreateTagMap(), reader))
        {
            this.Reference = new ReferenceRecord();
            this.Reference.Read(reader);
        }
        // The array and list tags are checked a second time after Reference. A match at this point
        // fills ExtraArray or ExtraList. Each check runs once in this fixed order, so the position
        // of a record in the stream decides which property receives it.
        if (TagMap.IsNext(ArrayRecord.CreateTagMap(), reader))
        {
            this.ExtraArray = new ArrayRecord();
            this.ExtraArray.Read(reader);
        }
        if (TagMap.IsNext(ListRecord.CreateTagMap(), reader))
        {
            this.ExtraList = new ListRecord();
            this.ExtraList.Read(reader);
        }
    }

    protected override void WriteProperties(BinaryWriter writer)
    {
        // The header is rebuilt from the tag map on every write, which replaces any header that
        // was read earlier. Its length is only correct after the back-patch at the end.
        this.Header = CreateTagMap().ToHeader();
        // The offset is kept so the header can be rewritten in place. This requires a seekable
        // stream.
        long start = writer.BaseStream.Position;
        this.Header.Write(writer);
        if (this.Entry != null)
        {
            this.Entry.Write(writer);
        }
        this.Trailer.Write(writer);
        if (this.Text != null)
        {
            this.Text.Write(writer);
        }
        if (this.Number != null)
        {
            this.Number.Write(writer);
        }
        if (this.Array != null)
        {
            this.Array.Write(writer);
        }
        if (this.List != null)
        {
            this.List.Write(writer);
        }
        if (this.Stream != null)
        {
            this.Stream.Write(writer);
        }
        if (this.Name != null)
        {
            this.Name.Write(writer);
        }
        if (this.Dictionary != null)
        {
            this.Dictionary.Write(writer);
        }
        if (this.Reference != null)
        {
            this.Reference.Write(writer);
        }
        if (this.ExtraArray != null)
        {
            this.ExtraArray.Write(writer);
        }
        if (this.ExtraList != null)
        {
            this.ExtraList.Write(writer);
        }
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // The length counts the bytes after the first 8 at start. For example, with start 100 and
        // end 160, 60 bytes were written and the header records 52.
        this.Header.SetLength(end - start - 8L);
        this.Header.Write(writer);
        // Restoring the position to end makes later writes append after the container instead of
        // overwriting it.
        writer.BaseStream.Position = end;
    }

    /// <summary>
    /// Header and trailer are created here because reading and writing use them without null
    /// checks. The optional records stay null until a read finds their tag or a caller sets them.
    /// </summary>
    public PropertyContainer()
    {
        this.header = new HeaderRecord();
        this.trailer = new TrailerRecord();
    }
}
