/// <summary>
/// Ignores CopyFrom, clones to a fresh instance, and always answers color requests with
/// ColorValue.aapi.
/// </summary>
internal class EmptyStateHandler : FontResource, IStateProvider
{
    public override void CopyFrom(IItemList source)
    {
    }

    public override FontResource Clone()
    {
        return new EmptyStateHandler();
    }

    public override ColorValue GetDefaultResult(ColorRequest request)
    {
        return ColorValue.aapi;
    }
}
