/// <summary>
/// Builds a new afk from the given color, keeping its ᜁ() value and passing three other components
/// through rx.ᜀ, multiplication by ᜂ().ᜀ(), AngleMath.ᜁ with bounds 0 and 1, then rx.ᜀ again;
/// CreateInstance returns an instance built without settings.
/// </summary>
internal class ScaleColorAdjuster : ee
{
    public ScaleColorAdjuster()
    {
    }

    public ScaleColorAdjuster(spr᱁ settings)
    {
        ᜀ(settings);
    }

    public override afk AdjustColor(afk color)
    {
        int red = ScaleComponent(color.ᜃ());
        int green = ScaleComponent(color.ᜆ());
        int blue = ScaleComponent(color.ᜄ());
        return new afk(color.ᜁ(), red, green, blue);
    }

    private int ScaleComponent(int component)
    {
        double value = rx.ᜀ(component);
        value *= ᜂ().ᜀ();
        return rx.ᜀ(AngleMath.ᜁ(value, 0d, 1d));
    }

    protected override ee CreateInstance()
    {
        return new ScaleColorAdjuster();
    }
}
