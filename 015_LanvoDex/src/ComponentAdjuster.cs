/*
 * Returns a copy of the input value with only its third component shifted.
 */
#pragma warning disable
internal class ComponentAdjuster : AdjusterBase
{
    public override sprẢ Adjust(sprẢ A_0)
    {
        // The shift is 255 times this.ᜂ().ᜀ(), passed through ColorMath.ᜂ before being added.
        return new sprẢ(A_0.ᜁ(), A_0.ᜃ(), (A_0.ᜆ() + ColorMath.ᜂ((255.0 * this.ᜂ().ᜀ()))), A_0.ᜄ());
    }

    protected override AdjusterBase CreateInstance()
    {
        return new ComponentAdjuster();
    }

}
