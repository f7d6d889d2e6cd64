/// <summary>
/// Color filter that only overrides Create to return a new DefaultColorFilter.
/// </summary>
internal class DefaultColorFilter : ColorFilter
{
    public override ColorCopy Create()
    {
        return new DefaultColorFilter();
    }

    public DefaultColorFilter() : base()
    {
    }
}
