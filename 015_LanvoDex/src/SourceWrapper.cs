/// <summary>
/// Exposes a stored IBitmapSource2 as a BitmapLayer2 resource and returns that same instance from
/// GetSource.
/// </summary>
internal class SourceWrapper : ResourceBase, BitmapLayer2
{
    private readonly IBitmapSource2 source;

    public SourceWrapper(IBitmapSource2 source)
    {
        this.source = source;
    }

    public IBitmapSource2 GetSource()
    {
        return source;
    }
}
