/// <summary>
/// Base rule whose AppliesTo rejects every namespace binding unless overridden.
/// </summary>
internal abstract class LayoutRule
{
    protected internal virtual bool AppliesTo(NamespaceBinding binding)
    {
        return false;
    }
}
