/// <summary>
/// Keeps three channel values as they are and scales the fourth by ᜂ().ᜀ() before passing it
/// through ColorMath.ᜂ; Clone returns a new instance.
/// </summary>
class ScaledBoxTransformer : ColorEffect
{
    public override ArgbColor Transform(ArgbColor A_0)
    {
        return new ArgbColor(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜇ(), ColorMath.ᜂ(A_0.ᜄ() * ᜂ().ᜀ()));
    }

    protected override ColorEffect Clone()
    {
        return new ScaledBoxTransformer();
    }
}
