/// <summary>
/// Overwrites one builder component with base.ᜂ().ᜀ() via ᜀ, then rebuilds the color keeping
/// color.ᜁ() unchanged.
/// </summary>
internal class ComponentSetFilter : sprᶘ
{
    public override Color Apply(Color color)
    {
        ColorBuilder builder = new ColorBuilder(color);
        builder.ᜀ(base.ᜂ().ᜀ());
        return new Color(color.ᜁ(), builder.ᜁ());
    }

    protected override sprᶘ Clone()
    {
        return new ComponentSetFilter();
    }

    public ComponentSetFilter()
    {
    }
}
