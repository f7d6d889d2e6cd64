/*
 * Builds a Color2 whose fourth component gains 255 times ipn().ailp() and copies the other three;
 * cloning returns a fresh instance.
 */
using Spire.License;

internal class OpacityTransform : BoundsFilter
{
    public override Color2 __n4e07408562bedb8b60ce05c1(Color2 A_0)
    {
        // For example, if ailp() returns 0.5, ajeo receives 127.5.
        return new Color2(A_0.aaun(), A_0.aauo(), A_0.aaup(), A_0.aauq() + FloatConverter.ajeo(255.0 * (double)ipn().ailp()) );
    }
    protected override BoundsFilter __n4e07408562bedb8b60ce05c1()
    {
        return new OpacityTransform();
    }
}
