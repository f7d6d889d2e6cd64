/// <summary>
/// Adds 255 times the option value, rounded, to the blue component, leaving alpha, red and green
/// unchanged.
/// </summary>
internal class AlphaFilter : ColorFilter {
    public override ColorValue Transform(ColorValue color) {
        return new ColorValue(color.Alpha, color.Red, color.Green, color.Blue + ColorConverter.Round(255d * Options.Value));
    }
    protected override ColorFilter Clone() {
        return new AlphaFilter();
    }
    public AlphaFilter() {
    }
}
