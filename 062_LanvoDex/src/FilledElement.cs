/// <summary>
/// Holds a fill hierarchy that is set through the write-only Fill property and read back through
/// Order.
/// </summary>
internal class FilledElement : EffectRendererBase
{
    private IHierarchy fill;

    public FilledElement(ThemeResolver theme) : base(theme)
    {
    }

    public IHierarchy Order
    {
        get
        {
            return fill;
        }
    }

    public IHierarchy Fill
    {
        set
        {
            fill = value;
        }
    }
}
