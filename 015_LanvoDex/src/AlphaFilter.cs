/// <summary>
/// Rebuilds each color, replacing its second component with a value computed from 255 times
/// ᜂ().ᜀ().
/// </summary>
internal class AlphaFilter : Effect
{
    public override Color2 Apply(Color2 color)
    {
        return new Color2(color.ᜁ(), AngleMath.ᜂ(255d * ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
    }

    protected override Effect Clone()
    {
        return new AlphaFilter();
    }
}
