/// <summary>
/// Offsets a color's PointLongitude by iqb().ailw() and rebuilds the color; the parameterless
/// override returns a new PhaseStepper.
/// </summary>
internal class PhaseStepper : ColorTransformBase {

    public override Color2 __n4e07408562bedb8b60ce05c1(Color2 color) {
        PointLongitude longitude = new PointLongitude(color);
        longitude.ajfa(longitude.ajfc() + this.iqb().ailw());
        // Only the longitude part changes; aauv() is carried over from the input color as is.
        return new Color2(color.aauv(), longitude.ajfb());
    }

    protected override ColorTransformBase __n4e07408562bedb8b60ce05c1() {
        return new PhaseStepper();
    }
}
