/// <summary>
/// Passes the color through a LayoutMeasure set up from this filter's ᜂ(). The result keeps
/// color.ᜁ() and takes measure.ᜁ() for the rest. CreateRenderer returns a fresh instance.
/// </summary>
internal class StyleRenderer : ColorFilter
{
    public override Color Render(Color color)
    {
        LayoutMeasure measure = new LayoutMeasure(color);
        measure.ᜀ(this.ᜂ().ᜀ());
        return new Color(color.ᜁ(), measure.ᜁ());
    }

    protected override ColorFilter CreateRenderer()
    {
        return new StyleRenderer();
    }
}
