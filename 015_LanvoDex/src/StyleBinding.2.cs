/// <summary>
/// Holds a resource loader, a parent context and a WarningSink. Header reads the loader that Fill
/// writes. Style falls back to SharedDefaults.Instance and keeps it when nothing was set or null
/// was assigned.
/// </summary>
internal class StyleBinding : IElementSource
{
    private WarningSink style;
    private IResourceLoader resourceLoader;
    private ParentContext2 border;

    public IResourceLoader Header
    {
        get { return resourceLoader; }
    }

    public IResourceLoader Fill
    {
        set { resourceLoader = value; }
    }

    public ParentContext2 Border
    {
        get { return border; }
        set { border = value; }
    }

    public WarningSink Style
    {
        get
        {
            if (style == null)
            {
                style = SharedDefaults.Instance;
            }
            return style;
        }
        set { style = value; }
    }
}
