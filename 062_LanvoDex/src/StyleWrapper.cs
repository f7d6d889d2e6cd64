/// <summary>
/// Wraps one fill hierarchy as a solid-colour fill definition. ColorAt resolves the fill against
/// the element's theme and fill, Render turns that colour into a SolidBrush2, and Paint passes the
/// call on to the fill. An unset fill is replaced by an EmptyFill when first read, and Clone gives
/// the copy the fill's Parent().
/// </summary>
internal class StyleWrapper : FillDefinition, IPaintSink
{
    private IHierarchy fill;

    public StyleWrapper()
    {
    }

    public StyleWrapper(IHierarchy fill)
    {
        this.fill = fill;
    }

    public IHierarchy Fill
    {
        get
        {
            if (fill == null)
            {
                fill = new EmptyFill();
            }
            return fill;
        }
        set
        {
            fill = value;
        }
    }

    public override PsBrush Render(ChartElement element)
    {
        ArgbColor color = ColorAt(element);
        return new SolidBrush2(color);
    }

    public override void Paint(IHierarchy target)
    {
        Fill.Paint(target);
    }

    void IPaintSink.Paint(IHierarchy target)
    {
        Paint(target);
    }

    public override FillDefinition Clone()
    {
        StyleWrapper copy = new StyleWrapper();
        copy.Fill = Fill.Parent();
        return copy;
    }

    public override ArgbColor ColorAt(ChartElement element)
    {
        return Fill.Process(element.Theme, element.Fill);
    }
}
