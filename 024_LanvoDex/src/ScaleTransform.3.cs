/// <summary>
/// Scales a color by turning it into an Angle, multiplying that angle's length by the factor's
/// value, and rebuilding a color in the original space.
/// </summary>
internal class ScaleTransform : BoxTransform {
    public override Color Scale(Color color) {
        Angle angle = new Angle(color);
        // For example, a factor value of 2 doubles the length.
        angle.SetLength(angle.GetLength() * GetFactor().GetValue());
        return new Color(color.GetSpace(), angle.ToComponents());
    }
    protected override BoxTransform CreateInstance() {
        return new ScaleTransform();
    }
    public ScaleTransform() {
    }
}
