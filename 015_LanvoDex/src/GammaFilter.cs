/// <summary>
/// Shifts the red, green and blue channels of a colour by the effect's Parameter and leaves alpha
/// as it is. Apply runs each channel through Adjust. A positive amount blends toward 1, so 0.2 with
/// 0.5 gives 0.6. A negative amount scales down, so 0.8 with -0.5 gives 0.4. Zero leaves the
/// channel unchanged.
/// </summary>
internal class GammaFilter : Effect
{
    #region Constructors

    public GammaFilter()
    {
    }

    public GammaFilter(ColorSpaceInfo colorSpace)
    {
        SetColorSpace(colorSpace);
    }

    #endregion

    #region Override methods

    public override Color2 Apply(Color2 color)
    {
        int red   = Adjust(color.R);
        int green = Adjust(color.G);
        int blue  = Adjust(color.B);

        return new Color2(color.A, red, green, blue);
    }

    protected override Effect CreateInstance()
    {
        return new GammaFilter();
    }

    #endregion

    #region Service

    private int Adjust(int component)
    {
        double value  = ColorChannel.ToUnit(component);
        double amount = Parameter.Value;

        if (amount > 0d)
            value = value * amount + (1d - amount);
        else
            value *= 1d + amount;

        return ColorChannel.FromUnit(value);
    }

    #endregion
}
