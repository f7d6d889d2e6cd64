/// <summary>
/// Scales the extent built from the bounds by the argument's value and keeps the original origin.
/// </summary>
internal class ScaleTransform2 : TransformBase {
    public override Bounds ApplyTo(Bounds bounds) {
        Extent extent = new Extent(bounds);
        extent.SetScale(extent.Scale() * Argument().Value());
        return new Bounds(bounds.Origin(), extent.Size());
    }

    protected override TransformBase Clone() { return new ScaleTransform2(); }
}
