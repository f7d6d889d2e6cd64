/// <summary>
/// Stores a string and, when accepted by a writer, writes it between this object's reference and an
/// xref start.
/// </summary>
internal class TextElement : ObjectReference
{
    private string text;

    internal TextElement(ParserContext context, string text) : base(context)
    {
        this.text = text;
    }

    public override void Accept(PdfWriter writer)
    {
        writer.WriteReference(this);
        writer.abje(text);
        writer.WriteXrefStart();
    }
}
