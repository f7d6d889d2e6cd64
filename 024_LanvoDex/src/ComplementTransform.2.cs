/// <summary>
/// Adds 0.5 to the Placement value of a stop, wraps it back into range, and returns a new stop
/// built from it.
/// </summary>
internal class ComplementTransform : ProviderBase, IInstanceFactory {
    public override GradientStop __n4e07408562bedb8b60ce05c1(GradientStop stop) {
        Placement placement = new Placement(stop);
        double value = placement.aftb() + 0.5;
        if (value > 1d) {
            // Only values above one wrap, so 0.7 becomes 1.2 and then 0.2, while 0.5 gives exactly
            // 1.0, which is kept.
            value--;
        }
        placement.aftb(value);
        return placement.aftd();
    }

    public override IInstanceFactory __n4e07408562bedb8b60ce05c1() {
        return new ComplementTransform();
    }
}
