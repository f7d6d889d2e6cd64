/// <summary>
/// Rebuilds the input color, copying three of its components and setting the third constructor
/// argument to ColorMath.ᜂ of 255 times ᜂ().ᜀ().
/// </summary>
internal class OpacityEffect : ColorEffect
{
    public override Color Transform(Color tv)
    {
        Color color = tv;
        var a = color.ᜁ();
        return new Color(a, color.ᜃ(), ColorMath.ᜂ(255.0 * ᜂ().ᜀ()), color.ᜄ());
    }

    protected override ColorEffect Clone()
    {
        return new OpacityEffect();
    }
}
