/// <summary>
/// Extends a chain link with ways to append or attach another linked item.
/// </summary>
internal interface ILinkedItem : IChainable
{
    ILinkedItem Append(ILinkedItem item);
    void Attach(ILinkedItem item);
}
