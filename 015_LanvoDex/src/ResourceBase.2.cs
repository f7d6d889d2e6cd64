/// <summary>
/// Abstract base whose public Dispose returns at once without doing anything.
/// </summary>
internal abstract class ResourceBase : DisposableBase
{
    public void Dispose()
    {
        return;
    }

    protected ResourceBase()
    {
    }
}
