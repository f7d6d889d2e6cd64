/// <summary>
/// A selector whose Matches returns false for every scope.
/// </summary>
internal class NeverSelector : CompositeSelector
{
    public NeverSelector(CssToken token)
        : base(token)
    {
    }

    internal override bool Matches(ContextScope scope)
    {
        return false;
    }
}
