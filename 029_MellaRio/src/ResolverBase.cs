/// <summary>
/// Turns a name, passed by ref and so rewritable, into a NameReference.
/// </summary>
internal abstract class ResolverBase
{
    public SheetReader2 context = null;

    public abstract NameReference ResolveReference(ref string name);

    protected ResolverBase()
    {
    }
}
