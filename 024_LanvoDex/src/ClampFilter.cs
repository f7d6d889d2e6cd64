/// <summary>
/// Scales red, green and blue in linear light by the option value and clamps the result, keeping
/// alpha as it is.
/// </summary>
internal class ClampFilter : ColorFilter {
    public ClampFilter() {
    }
    public ClampFilter(FilterOptions options) {
        Options = options;
    }
    public override ColorValue Transform(ColorValue color) {
        int red = Scale(color.Red);
        int green = Scale(color.Green);
        int blue = Scale(color.Blue);
        return new ColorValue(color.Alpha, red, green, blue);
    }
    private int Scale(int component) {
        double linear = ColorMath.ToLinear(component);
        linear *= Options.Value;
        // The clamp keeps the scaled value within 0 to 1 before it is converted back, so a value
        // of 2 saturates any channel whose linear value is above 0.5.
        return ColorMath.FromLinear(ColorConverter.Clamp(linear, 0d, 1d));
    }
    protected override ColorFilter Clone() {
        return new ClampFilter();
    }
}
