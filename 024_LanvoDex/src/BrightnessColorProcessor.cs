/// <summary>
/// Changes a color's brightness by sending red, green and blue through one unit-scale transform set
/// by the input's value, and copies alpha unchanged.
/// </summary>
internal class BrightnessColorProcessor : ColorProcessorBase
{
    public BrightnessColorProcessor()
    {
    }

    public BrightnessColorProcessor(ColorInput input)
    {
        this.SetInput(input);
    }

    public override ArgbColor Adjust(ArgbColor color)
    {
        int num = this.AdjustChannel(color.GetRed());
        int num2 = this.AdjustChannel(color.GetGreen());
        int num3 = this.AdjustChannel(color.GetBlue());
        return new ArgbColor(color.GetAlpha(), num, num2, num3);
    }

    private int AdjustChannel(int value)
    {
        double num = ColorChannelConverter.ToUnit(value);
        double num2 = this.GetInput().GetValue();
        if (num2 > 0)
        {
            // A positive value blends toward 1: with channel 0.5 and value 0.4, 0.2 + 0.6 gives
            // 0.8.
            num = (num * num2) + (1.0 - num2);
        }
        else
        {
            // Zero or below scales toward 0: 0.5 with -0.5 gives 0.25, and zero leaves it
            // unchanged.
            num *= 1.0 + num2;
        }
        return ColorChannelConverter.ToChannel(num);
    }

    protected override ColorProcessorBase Clone()
    {
        return new BrightnessColorProcessor();
    }
}
