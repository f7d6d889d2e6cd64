/// <summary>
/// A PDF resource whose object body is only its stored name, written as a string.
/// </summary>
internal class NamedResourceNode : PdfResource
{
    private string name;

    internal NamedResourceNode(PdfPageContext context, string name) : base(context)
    {
        this.name = name;
    }

    public override void WriteTo(PdfWriter writer)
    {
        writer.BeginObject(this);
        writer.WriteString(name);
        writer.EndObject();
    }
}
