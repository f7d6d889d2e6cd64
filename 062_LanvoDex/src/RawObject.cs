/// <summary>
/// Writes a preformatted object body. Its offset is recorded before the raw content is written, so
/// the recorded position points at the start of the object; the xref header follows.
/// </summary>
internal class RawObject : PdfObject2
{
    private string content;
    internal RawObject(FontContext2 context, string content)
        : base(context)
    {
        this.content = content;
    }
    public override void Write(CrossReferenceWriter writer)
    {
        writer.RecordObjectOffset(this);
        writer.WriteRaw(content);
        writer.WriteXrefHeader();
    }
}
