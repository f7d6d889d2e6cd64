/// <summary>
/// Visitor that does nothing.
/// </summary>
internal class NullVisitor : VisitorBase
{
    /// <summary>
    /// The shared instance.
    /// </summary>
    public static readonly NullVisitor Instance = new NullVisitor();

    private NullVisitor()
    {
    }

    /// <summary>
    /// Ignores the item.
    /// </summary>
    /// <param name="item">The visited item.</param>
    public void Visit(sprṃ item)
    {
    }
}
