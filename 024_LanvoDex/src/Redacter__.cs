/// <summary>
/// Four color filters, each rewriting a color's RGB from the amount returned by GetAmountPerc while
/// keeping its alpha. Three work in HSL: one scales lightness, one adds to saturation and one
/// replaces saturation. The fourth multiplies each RGB channel directly. Each overrides
/// CreateInstance to return a new instance of its own type.
/// </summary>
internal class LightnessProcessor : ColorFilter
{
    public override Color Process(Color color)
    {
        ColorHSL hsl = new ColorHSL(color);
        // Multiplies the lightness, so an amount of 0.5 turns a lightness of 0.8 into 0.4.
        hsl.L = hsl.L * GetAmountPerc().AsDouble;
        return new Color(color.A, hsl.ToRGB());
    }

    protected override ColorFilter CreateInstance()
    {
        return new LightnessProcessor();
    }
}

internal class OffsetProcessor : ColorFilter
{
    public override Color Process(Color color)
    {
        ColorHSL hsl = new ColorHSL(color);
        // Adds the amount to the saturation, so 0.3 plus an amount of 0.2 gives 0.5.
        hsl.S = hsl.S + GetAmountPerc().AsDouble;
        return new Color(color.A, hsl.ToRGB());
    }

    protected override ColorFilter CreateInstance()
    {
        return new OffsetProcessor();
    }
}

internal class ScaleProcessor : ColorFilter
{
    public ScaleProcessor()
    {
    }

    public ScaleProcessor(ChannelSource offset)
    {
        SetSource(offset);
    }

    public override Color Process(Color color)
    {
        int r = Offset(color.R);
        int g = Offset(color.G);
        int b = Offset(color.B);
        return new Color(color.A, r, g, b);
    }

    private int Offset(int channel)
    {
        double d = ChannelConverter.FromChannel(channel);
        d *= GetAmountPerc().AsDouble;
        // The scaled value goes through MathUtil.Bound with limits 0 and 1 before being converted
        // back to a channel value.
        return ChannelConverter.ToChannel(MathUtil.Bound(d, 0d, 1d));
    }

    protected override ColorFilter CreateInstance()
    {
        return new ScaleProcessor();
    }
}

internal class GainProcessor : ColorFilter
{
    public override Color Process(Color color)
    {
        ColorHSL hsl = new ColorHSL(color);
        // Sets the saturation to the amount, whatever the input color's saturation was.
        hsl.S = GetAmountPerc().AsDouble;
        return new Color(color.A, hsl.ToRGB());
    }

    protected override ColorFilter CreateInstance()
    {
        return new GainProcessor();
    }
}
