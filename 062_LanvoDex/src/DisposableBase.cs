/// <summary>
/// Abstract base with an empty Dispose implementation.
/// </summary>
internal abstract class DisposableBase : ResourceBase
{
    public void Dispose()
    {
    }
    protected DisposableBase()
    {
    }
}
