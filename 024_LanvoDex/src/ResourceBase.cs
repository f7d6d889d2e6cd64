/// <summary>
/// Abstract base whose Dispose does nothing, so subclasses release nothing here.
/// </summary>
internal abstract class ResourceBase : IBase
{
    public void Dispose()
    {
    }

    protected ResourceBase()
    {
    }
}
