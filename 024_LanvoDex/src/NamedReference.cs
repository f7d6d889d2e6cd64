/*
 * Emit passes the writer this object, then the name given at construction, then makes a final
 * writer call.
 */
using LanvoDex.Actions;

internal class NamedReference : ResourceObject
{
    private string name;

    internal NamedReference(HostAdapterOwner owner, string name) : base(owner)
    {
        this.name = name;
    }

    public override void Emit(ContentWriter writer)
    {
        writer.akty((ResourceObject)this);
        writer.adlk(this.name);
        writer.aktz();
    }
}
