/// <summary>
/// Multiplies a color's Scaler amount by the scale value, returning a new color that keeps the
/// original alpha.
/// </summary>
internal class ScaleTransform : ColorFilter {
    public override ColorValue Apply(ColorValue color) {
        Scaler scaler = new Scaler(color);
        scaler.SetResult(scaler.GetAmount() * GetScale().GetValue());
        return new ColorValue(color.GetAlpha(), scaler.GetResult());
    }

    protected override ColorFilter Clone() {
        return new ScaleTransform();
    }
}
