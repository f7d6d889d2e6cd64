/// <summary>
/// Overrides only CreateFilter, which returns a new IdentityFilter; Apply comes from FilterBase.
/// </summary>
internal class IdentityFilter : FilterBase
{
    public override FilterFactory CreateFilter()
    {
        return new IdentityFilter();
    }
}
