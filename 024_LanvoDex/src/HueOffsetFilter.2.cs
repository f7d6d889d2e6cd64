/// <summary>
/// Shifts hue by the parameter: Apply converts to HSL, adds the parameter to the hue, converts back
/// and keeps the input's alpha; Create returns a fresh instance.
/// </summary>
internal class HueOffsetFilter : ColorTransform {
    public override ArgbColor Apply(ArgbColor color) {
        HslColor hsl = new HslColor(color);
        hsl.SetHue(hsl.Hue + Parameter().Value());
        return new ArgbColor(color.Alpha, hsl.ToColor());
    }
    protected override ColorTransform Create() {
        return new HueOffsetFilter();
    }
    public HueOffsetFilter() {
    }
}
