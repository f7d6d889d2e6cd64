/// <summary>
/// Returns a copy of a Color2 with the first three components unchanged and the fourth scaled by
/// ipn().ailp().
/// </summary>
internal class ScaledVectorTransform : BoundsFilter
{
    public override Color2 __n4e07408562bedb8b60ce05c1(Color2 A_0)
    {
        return new Color2(A_0.aaun(), A_0.aauo(), A_0.aaup(), FloatConverter.ajeo(A_0.aauq() * this.ipn().ailp()));
    }

    protected override BoundsFilter __n4e07408562bedb8b60ce05c1()
    {
        // Creates a fresh instance of this same filter type.
        return new ScaledVectorTransform();
    }
}
