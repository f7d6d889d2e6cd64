/// <summary>
/// Multiplies the value ᜁ() returns for the input colour by ᜂ().ᜀ(), passes the product through
/// MathHelper2.ᜂ, and builds the result from it and the input.
/// </summary>
internal class AlphaScaleEffect : Effect
{
    public override ArgbColor Transform(ArgbColor A_0)
    {
        double alpha = A_0.ᜁ();
        double factor = ᜂ().ᜀ();
        return new ArgbColor(MathHelper2.ᜂ(alpha * factor), A_0);
    }

    protected override Effect Clone()
    {
        return new AlphaScaleEffect();
    }
}
