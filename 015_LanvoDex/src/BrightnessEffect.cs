/// <summary>
/// Adjusts brightness by mapping each color channel through ChannelConverter, shifting or scaling
/// it by Settings.Value, and mapping it back, with alpha kept as is.
/// </summary>
internal class BrightnessEffect : AdjusterBase
{
    public BrightnessEffect()
    {
    }

    public BrightnessEffect(ColorSettings settings)
    {
        Settings = settings;
    }

    public override ArgbColor Transform(ArgbColor color)
    {
        int red = Adjust(color.Red);
        int green = Adjust(color.Green);
        int blue = Adjust(color.Blue);
        return new ArgbColor(color.Alpha, red, green, blue);
    }

    private int Adjust(int channel)
    {
        double value = ChannelConverter.Convert(channel);
        double brightness = Settings.Value;
        // Positive values blend toward 1, so with 0.5 a channel of 0.2 becomes 0.2*0.5+0.5 = 0.6;
        // zero or negative values scale down, so -0.25 turns 0.2 into 0.15.
        if (brightness > 0d)
        {
            value = value * brightness + (1d - brightness);
        }
        else
        {
            value *= 1d + brightness;
        }
        return ChannelConverter.Convert(value);
    }

    protected override AdjusterBase CreateInstance()
    {
        return new BrightnessEffect();
    }
}
