/// <summary>
/// Base for resolvers that map a name, which they may rewrite, to a ParseResult.
/// </summary>
internal abstract class NameResolver
{
    public SheetImageRenderer Context;

    public abstract ParseResult ResolveName(ref string name);
}
