/// <summary>
/// Multiplies the builder component read by ᜂ() by base.ᜂ().ᜀ() and writes it back, keeping
/// color.ᜁ() unchanged.
/// </summary>
internal class ComponentScaleFilter : sprᶘ
{
    public override Color Apply(Color color)
    {
        ColorBuilder builder = new ColorBuilder(color);
        builder.ᜂ(builder.ᜂ() * base.ᜂ().ᜀ());
        return new Color(color.ᜁ(), builder.ᜁ());
    }

    protected override sprᶘ Clone()
    {
        return new ComponentScaleFilter();
    }

    public ComponentScaleFilter()
    {
    }
}
