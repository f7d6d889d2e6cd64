/// <summary>
/// Rotates a color's hue by half a turn and wraps values above 1 back down, so a hue of 0.7 becomes
/// 1.2 and then 0.2.
/// </summary>
internal class ComplementaryHueOperation : ColorOperation {
    public override Color Execute(Color A_0) {
        Angle a = new Angle(A_0);
        double b = a.Hue() + 0.5;
        while (b > 1) {
            b--;
        }
        a.Hue(b);
        return a.ToColor();
    }

    public override OperationBase Clone() => new ComplementaryHueOperation();
}
