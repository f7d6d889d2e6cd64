/// <summary>
/// Shifts the fourth component by a value scaled by 255, copying the other three unchanged.
/// </summary>
internal class ComponentOffsetTransform : TransformBase
{
    public override ColorConverter Apply(ColorConverter A_0)
    {
        return new ColorConverter(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜇ(), A_0.ᜄ() + MathHelper.ᜂ((double) (255.0 * this.ᜂ().ᜀ())));
    }

    protected override TransformBase Clone()
    {
        // Builds a fresh instance; no state from this one is passed on.
        return new ComponentOffsetTransform();
    }
}
