/// <summary>
/// Multiplies the ahrf component, read through a PointAdjuster, by the ijp().agym() factor and
/// returns an Amount pairing the value's zou with that product.
/// </summary>
internal class ModulatedColorTransform : ScalerBase {
    public override Amount __n4e07408562bedb8b60ce05c1(Amount value) {
        PointAdjuster adjuster = new PointAdjuster(value);
        adjuster.ahrg(adjuster.ahrf() * this.ijp().agym());
        return new Amount(value.zou(), adjuster.ahrg());
    }
    protected override ScalerBase __n4e07408562bedb8b60ce05c1() {
        return new ModulatedColorTransform();
    }
}
