/// <summary>
/// Rebuilds a color from three adjusted channels, keeping the value from color.ᜁ() unchanged.
/// </summary>
internal class ClampFilter : sprᶘ
{

    public ClampFilter()
    {
    }

    public ClampFilter(FilterParams parameters)
    {
        ᜀ(parameters);
    }

    public override Color Apply(Color color)
    {
        int first = AdjustChannel(color.ᜃ());
        int second = AdjustChannel(color.ᜆ());
        int third = AdjustChannel(color.ᜄ());
        return new Color(color.ᜁ(), first, second, third);
    }

    private int AdjustChannel(int channel)
    {
        // Each channel is converted with ColorMath.ᜀ, multiplied by base.ᜂ().ᜀ(), then passed
        // through AngleMath.ᜁ with bounds 0.0 and 1.0 before converting back.
        double val = ColorMath.ᜀ(channel);
        val *= base.ᜂ().ᜀ();
        return ColorMath.ᜀ(AngleMath.ᜁ(val, 0.0, 1.0));
    }

    protected override sprᶘ Clone()
    {
        return new ClampFilter();
    }
}
