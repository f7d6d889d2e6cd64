/// <summary>
/// Copies a colour's four components, adding ColorMath.ᜂ(255 × ᜂ().ᜀ()) to the fourth;
/// CreateInstance returns a new AlphaEffect.
/// </summary>
internal class AlphaEffect : ColorFilterBase2
{
    public override sprḉ Apply(sprḉ color)
    {
        return new sprḉ(color.ᜁ(), color.ᜃ(), color.ᜆ(), color.ᜄ() + ColorMath.ᜂ(255d * ᜂ().ᜀ()));
    }

    protected override ColorFilterBase2 CreateInstance()
    {
        return new AlphaEffect();
    }
}
