/// <summary>
/// Multiplies red, green and blue by Parameter.Value in linear light: each component goes through
/// ColorGamma to linear, is scaled, clamped to 0..1 and converted back, so with a value of 2 any
/// linear component above 0.5 ends at 1, while alpha passes through.
/// </summary>
internal class ChannelScaleFilter : Brush
{
    public ChannelScaleFilter()
    {
    }

    public ChannelScaleFilter(FilterParameter parameter)
    {
        Parameter = parameter;
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        int red = Scale(color.GetRed());
        int green = Scale(color.GetGreen());
        int blue = Scale(color.GetBlue());
        return new ArgbColor(color.GetAlpha(), red, green, blue);
    }

    private int Scale(int component)
    {
        double value = ColorGamma.ToLinear(component);
        value *= Parameter.Value;
        return ColorGamma.FromLinear(MathHelper.Clamp(value, 0d, 1d));
    }

    protected override Brush Clone()
    {
        return new ChannelScaleFilter();
    }
}
