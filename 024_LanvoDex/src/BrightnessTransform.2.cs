/// <summary>
/// Lightens or darkens the color components by the factor of the source state.
/// </summary>
internal class BrightnessTransform : TransformBase
{
    public BrightnessTransform()
    {
    }

    public BrightnessTransform(SourceState state)
    {
        // The state passed here supplies the factor that ScaleComponent reads for every component.
        Initialize(state);
    }

    public override ColorRgb ScaleBounds(ColorRgb color)
    {
        int red = ScaleComponent(color.R);
        int green = ScaleComponent(color.G);
        int blue = ScaleComponent(color.B);
        return new ColorRgb(color.A, red, green, blue);
    }

    /// <summary>
    /// The component is mapped to the unit range, adjusted by the state's factor, and mapped back.
    /// </summary>
    private int ScaleComponent(int component)
    {
        double value = MathUtil.ToUnit(component);
        double factor = GetState().GetFactor();
        if (factor > 0d)
        {
            // A positive factor blends toward full intensity. With factor 0.5, a unit value of 0.2
            // becomes 0.2*0.5 + 0.5 = 0.6.
            value = value * factor + (1d - factor);
        }
        else
        {
            // A zero or negative factor scales toward zero: -0.5 halves the value, and 0 leaves it
            // unchanged.
            value *= 1d + factor;
        }
        return MathUtil.ToComponent(value);
    }

    protected override TransformBase Clone()
    {
        return new BrightnessTransform();
    }
}
