/// <summary>
/// Scales the three components read through ᜃ, ᜆ and ᜄ, each on its own, by the factor from
/// this.ᜂ().ᜀ(). It then builds a new sprẜ with color.ᜁ() as its first argument.
/// </summary>
internal class ComponentScaleEffect : ColorEffect
{
    public ComponentScaleEffect()
    {
    }

    public ComponentScaleEffect(sprᬊ settings)
    {
        this.ᜀ(settings);
    }

    public override sprẜ Transform(sprẜ color)
    {
        int red = this.ScaleComponent(color.ᜃ());
        int green = this.ScaleComponent(color.ᜆ());
        int blue = this.ScaleComponent(color.ᜄ());
        return new sprẜ(color.ᜁ(), red, green, blue);
    }

    /// <summary>
    /// Each component goes through spr᪲.ᜀ to a double and is multiplied. It is then passed with the
    /// bounds 0.0 and 1.0 to MathHelper.ᜁ and converted back through spr᪲.ᜀ.
    /// </summary>
    private int ScaleComponent(int component)
    {
        double value = spr᪲.ᜀ(component);
        value *= this.ᜂ().ᜀ();
        return spr᪲.ᜀ(MathHelper.ᜁ(value, 0.0, 1.0));
    }

    protected override ColorEffect Create()
    {
        return new ComponentScaleEffect();
    }
}
