/// <summary>
/// Overrides a base hook to wrap its string argument in an AttributesSource.
/// </summary>
internal class InlineStyleSource : CssSourceBase
{
    public InlineStyleSource(string A_0) : base(A_0)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(string A_0)
    {
        this.kxa(new AttributesSource(A_0));
    }
}
