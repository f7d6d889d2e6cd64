internal partial class RgbColor : ColorBase
{
    /// <summary>
    /// All three components start at intensity 0, so a new instance converts to red, green and blue
    /// values of 0.
    /// </summary>
    public RgbColor()
    {
        blue = new ColorComponent(0d);
        green = new ColorComponent(0d);
        red = new ColorComponent(0d);
    }

    public ColorComponent Blue()
    {
        return blue;
    }

    public void Blue(ColorComponent value)
    {
        blue = value;
    }

    public ColorComponent Red()
    {
        return red;
    }

    public void Red(ColorComponent value)
    {
        red = value;
    }

    public ColorComponent Green()
    {
        return green;
    }

    public void Green(ColorComponent value)
    {
        green = value;
    }

    /// <summary>
    /// Multiplies each component's intensity by 255 and then clamps it to a byte. For example,
    /// intensity 0.5 gives 127.5 before ClampToByte is applied.
    /// </summary>
    protected override Argb ToColor(ColorContext context)
    {
        return new Argb(ColorMath.ClampToByte(Red().Intensity() * 255d), ColorMath.ClampToByte(Green().Intensity() * 255d), ColorMath.ClampToByte(Blue().Intensity() * 255d));
    }

    /// <summary>
    /// Hands the clone the same three component values through its setters, then lets the base
    /// class copy its own state.
    /// </summary>
    public override ColorSpec Clone()
    {
        RgbColor result = new RgbColor();

        result.Red(Red());
        result.Green(Green());
        result.Blue(Blue());
        base.CopyTo(result);

        return result;
    }
}
