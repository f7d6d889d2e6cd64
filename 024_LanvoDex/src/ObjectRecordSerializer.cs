internal partial class ObjectRecordSerializer : RecordBase {
    /// <summary>
    /// Builds the template header with version 15, instance 0 and record type 61442. ReadFields
    /// uses it to validate incoming data, and WriteFields uses it as the outgoing header.
    /// </summary>
    public static TemplateHeader CreateDefaultRecord() {
        TemplateHeader result = new TemplateHeader();
        result.SetVersion(15);
        result.SetInstance(((short)(0)));
        result.SetRecordType(61442);
        return result;
    }
    
    /// <summary>
    /// Throws unless the stream starts with a header that matches the default template. After that,
    /// each optional section is read only if the next bytes match its template, in the fixed order
    /// reference, flag, array, content stream, name, id, which WriteFields repeats.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader) {
        if ((TemplateHeader.Matches(ObjectRecordSerializer.CreateDefaultRecord(), reader) == false)) {
            throw new System.Exception(global::LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        this.header.Read(reader);
        if ((TemplateHeader.Matches(ReferenceEntry.CreateTemplate(), reader) == true)) {
            this.referenceEntry = new ReferenceEntry();
            this.referenceEntry.Read(reader);
        }
        if ((TemplateHeader.Matches(FlagEntry.CreateTemplate(), reader) == true)) {
            this.flagEntry = new FlagEntry();
            this.flagEntry.Read(reader);
        }
        if ((TemplateHeader.Matches(ArrayEntry.CreateTemplate(), reader) == true)) {
            this.arrayEntry = new ArrayEntry();
            this.arrayEntry.Read(reader);
        }
        if ((TemplateHeader.Matches(ContentStream.CreateTemplate(), reader) == true)) {
            this.contentStream = new ContentStream();
            this.contentStream.Read(reader);
        }
        // Unlike the other sections, the name entry's template is built from the reader itself.
        if ((TemplateHeader.Matches(NameEntry.CreateTemplate(reader), reader) == true)) {
            this.nameEntry = new NameEntry();
            this.nameEntry.Read(reader);
        }
        if ((TemplateHeader.Matches(IdEntry.CreateTemplate(), reader) == true)) {
            this.idEntry = new IdEntry();
            this.idEntry.Read(reader);
        }
    }
    
    protected override void WriteFields(System.IO.BinaryWriter writer) {
        // Rebuilds the header from the template on every write, so any length kept from an earlier
        // read or write is discarded.
        this.header = ObjectRecordSerializer.CreateDefaultRecord().ToHeader();
        // Remembers where the header starts so its length can be patched once the body size is
        // known.
        long num = writer.BaseStream.Position;
        this.header.Write(writer);
        if ((this.referenceEntry != null)) {
            this.referenceEntry.Write(writer);
        }
        if ((this.flagEntry != null)) {
            this.flagEntry.Write(writer);
        }
        if ((this.arrayEntry != null)) {
            this.arrayEntry.Write(writer);
        }
        if ((this.contentStream != null)) {
            this.contentStream.Write(writer);
        }
        if ((this.nameEntry != null)) {
            this.nameEntry.Write(writer);
        }
        if ((this.idEntry != null)) {
            this.idEntry.Write(writer);
        }
        // Back-patches the length as bytes written since the header start minus 8. For example, a
        // start of 100 and an end of 160 give 52. The header is rewritten in place, so it must
        // take the same bytes as before, and the position is then restored to the end so later
        // writes append.
        long num2 = writer.BaseStream.Position;
        writer.BaseStream.Position = num;
        this.header.SetLength(((num2 - num) 
                    - 8));
        this.header.Write(writer);
        writer.BaseStream.Position = num2;
    }
    
    /// <summary>
    /// Creates the header up front so that ReadFields can call header.Read on it directly.
    /// </summary>
    public ObjectRecordSerializer() {
        this.header = new HeaderSection();
    }
}
