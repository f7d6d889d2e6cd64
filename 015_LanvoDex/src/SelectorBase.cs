/// <summary>
/// Base selector: prefixed-name matching returns false unless a subclass overrides it.
/// </summary>
internal abstract class SelectorBase
{
    protected SelectorBase()
    {
    }

    protected internal virtual bool MatchesPrefixedName(PrefixedName name)
    {
        return false;
    }
}
