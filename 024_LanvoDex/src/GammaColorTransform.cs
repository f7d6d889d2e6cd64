/// <summary>
/// Runs the red, green and blue channels through MathHelper.ToUnit, blends each with the settings'
/// amount, and converts back with MathHelper.ToChannel. Alpha is kept. A positive amount scales the
/// value and lifts it toward 1 (amount 0.5 turns 0.2 into 0.6). Zero or negative amounts scale it
/// by 1 + amount (amount -0.5 turns 0.2 into 0.1). Amounts 0 and 1 leave it unchanged.
/// </summary>
internal class GammaColorTransform : ChannelTransformBase
{
    public GammaColorTransform()
    {
    }

    public GammaColorTransform(TransformSettings settings)
    {
        SetSettings(settings);
    }

    public override ArgbColor Transform(ArgbColor color)
    {
        int red = AdjustChannel(color.Red);
        int green = AdjustChannel(color.Green);
        int blue = AdjustChannel(color.Blue);
        return new ArgbColor(color.Alpha, red, green, blue);
    }

    private int AdjustChannel(int channel)
    {
        double value = MathHelper.ToUnit(channel);
        double amount = GetSettings().GetAmount();
        if (amount > 0)
        {
            value = value * amount + (1 - amount);
        }
        else
        {
            value *= 1 + amount;
        }
        return MathHelper.ToChannel(value);
    }

    protected override ChannelTransformBase CreateInstance()
    {
        return new GammaColorTransform();
    }
}
