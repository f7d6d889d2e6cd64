/// <summary>
/// Creates one FontDocument at construction and returns that same instance from Resources.
/// </summary>
internal class ResourceHolder
{
    private FontDocument document;

    public ResourceHolder()
    {
        document = new FontDocument();
    }

    public FontDocument Resources
    {
        get
        {
            return document;
        }
    }
}
