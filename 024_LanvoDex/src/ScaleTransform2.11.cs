/// <summary>
/// A color effect that scales red, green and blue by Options.Factor. Each component is converted
/// with NumberUtil.ConvertComponent, clamped to 0–1 and converted back, and alpha passes through
/// unchanged.
/// </summary>
internal class ScaleTransform2 : ColorEffect
{
    // Methods
    public ScaleTransform2()
    {
    }

    public ScaleTransform2(ScaleOptions options)
    {
        SetOptions(options);
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        int red = ApplyComponent(color.Red);
        int green = ApplyComponent(color.Green);
        int blue = ApplyComponent(color.Blue);
        return new ArgbColor(color.Alpha, red, green, blue);
    }

    private int ApplyComponent(int component)
    {
        double value = NumberUtil.ConvertComponent(component);
        value *= Options.Factor;
        // The clamp caps at 1 any value a large factor pushes past it, and holds a negative
        // factor's result at 0.
        return NumberUtil.ConvertComponent(ColorMath.Clamp(value, 0d, 1d));
    }

    protected override ColorEffect CreateInstance()
    {
        return new ScaleTransform2();
    }
}
