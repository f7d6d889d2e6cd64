/// <summary>
/// Multiplies the builder component read by ᜀ() by base.ᜂ().ᜀ(), stores it via ᜁ, keeping color.ᜁ()
/// unchanged.
/// </summary>
internal class ScaleFilter : sprᶘ
{
    public override Color Apply(Color color)
    {
        ColorBuilder builder = new ColorBuilder(color);
        builder.ᜁ(builder.ᜀ() * base.ᜂ().ᜀ());
        return new Color(color.ᜁ(), builder.ᜁ());
    }

    protected override sprᶘ Clone()
    {
        return new ScaleFilter();
    }

    public ScaleFilter()
    {
    }
}
