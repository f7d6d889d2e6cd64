/// <summary>
/// Writes itself by passing itself to writer.ᜀ, then its name to writer.ᜂ, then calling writer.ᜂ()
/// with no arguments.
/// </summary>
class NamedStringNode : sprᴞ
{
    private string name = null;
    internal NamedStringNode(DocumentContext4 context, string name) : base(context)
    {
        this.name = name;
    }
    public override void Write(ContentWriter2 writer)
    {
        writer.ᜀ((sprᴞ)this);
        writer.ᜂ(name);
        writer.ᜂ();
    }
}
