/// <summary>
/// Wraps a name string as a PDF object tied to an owner, and writes it out as a single name framed
/// by BeginObject and EndObject.
/// </summary>
internal class NameToken : PdfObject
{
    private string name;

    internal NameToken(ObjectOwner owner, string name)
        : base(owner)
    {
        this.name = name;
    }

    public override void WriteTo(PdfWriter writer)
    {
        writer.BeginObject(this);
        writer.WriteName(name);
        writer.EndObject();
    }
}
