/// <summary>
/// Derives a new gradient stop by multiplying the stop's yqx() by ifh().afry() and passing the
/// product through AngleUtil.agkk.
/// </summary>
internal class ScaleTransform2 : Transform2 {
    public override GradientStop __n4e07408562bedb8b60ce05c1(GradientStop stop) {
        return new GradientStop(AngleUtil.agkk(stop.yqx() * ifh().afry()), stop);
    }
    protected override Transform2 __n4e07408562bedb8b60ce05c1() {
        // Returns a fresh instance, since this class holds no fields to carry over.
        return new ScaleTransform2();
    }
    public ScaleTransform2() {
    }
}
