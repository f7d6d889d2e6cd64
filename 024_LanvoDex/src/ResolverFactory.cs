/// <summary>
/// Visit delegates to the visitor that A_0.ᜄ() builds for A_0; Reset returns a new factory.
/// </summary>
internal class ResolverFactory : IVisitor
{
    public PenDefinition Visit(Context A_0)
    {
        IVisitor lt2 = A_0.ᜄ().ᜀ(A_0);
        return lt2.Visit(A_0);
    }

    public IVisitor Reset()
    {
        return new ResolverFactory();
    }
}
