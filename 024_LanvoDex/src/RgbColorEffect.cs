internal partial class RgbColorEffect : EffectBase
{
    public ColorChannel Red
    {
        get
        {
            return red;
        }
        set
        {
            red = value;
        }
    }
    public ColorChannel Green
    {
        get
        {
            return green;
        }
        set
        {
            green = value;
        }
    }
    public ColorChannel Blue
    {
        get
        {
            return blue;
        }
        set
        {
            blue = value;
        }
    }
    /// <summary>
    /// Each channel value is scaled by 255. For example, 0.5 becomes 127.5 before ClampToByte, and
    /// values outside 0 to 1 are clamped to the byte range.
    /// </summary>
    protected override ArgbColor ToColor(RenderContext context)
    {
        int r = ColorMath.ClampToByte(Red.GetValue() * 255d);
        int g = ColorMath.ClampToByte(Green.GetValue() * 255d);
        int b = ColorMath.ClampToByte(Blue.GetValue() * 255d);
        return new ArgbColor(r, g, b);
    }
    /// <summary>
    /// Assigns the three channels to a new instance, then CopyTo passes on the state held by the
    /// base type.
    /// </summary>
    public override ColorEffectBase Clone()
    {
        RgbColorEffect copy = new RgbColorEffect();
        copy.Red = Red;
        copy.Green = Green;
        copy.Blue = Blue;
        CopyTo(copy);
        return copy;
    }
    /// <summary>
    /// All channels start at zero, so a fresh effect yields black rather than reading an unset
    /// channel.
    /// </summary>
    public RgbColorEffect()
    {
        blue = new ColorChannel(0d);
        green = new ColorChannel(0d);
        red = new ColorChannel(0d);
    }
}
