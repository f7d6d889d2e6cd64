/// <summary>
/// Provides one process-wide instance that holds a page layout, a font table and image, pattern and
/// metadata caches. The static constructor creates that instance before first use. Each getter
/// creates its object on the first call and returns the same object on every later call, so callers
/// share that state.
/// </summary>
internal class ServiceLocator
{
    /// <summary>
    /// Instance object for singleton access
    /// </summary>
    private static ServiceLocator instance;

    private PageLayout2 layout;

    private CodePointTable fonts;

    private ImageCache images;

    private PatternCache patterns;

    private MetadataCache metadata;

    static ServiceLocator()
    {
        instance = new ServiceLocator();
    }

    public static ServiceLocator GetInstance()
    {
        return instance;
    }

    public PageLayout2 GetLayout()
    {
        // A later call never replaces the layout, because it is only created while the field is
        // still null.
        if (layout == null)
            layout = new PageLayout2();
        return layout;
    }

    public CodePointTable GetFonts()
    {
        if (fonts == null)
            fonts = new CodePointTable();
        return fonts;
    }

    public ImageCache GetImages()
    {
        if (images == null)
            images = new ImageCache();
        return images;
    }

    public PatternCache GetPatterns()
    {
        if (patterns == null)
            patterns = new PatternCache();
        return patterns;
    }

    public MetadataCache GetMetadata()
    {
        if (metadata == null)
            metadata = new MetadataCache();
        return metadata;
    }
}
