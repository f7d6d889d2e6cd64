/*
 * Shifts each RGB channel toward white when the option value is positive and toward black when it
 * is negative, leaving alpha unchanged.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;

[System.Serializable]
internal class BrightnessTransform : ColorTransform
{
    public BrightnessTransform()
    {

    }
    public BrightnessTransform(LayoutOptions options)
    {
        SetOptions(options);
    }
    public override ArgbColor Transform(ArgbColor color)
    {
        int red = Adjust(color.GetRed());
        int green = Adjust(color.GetGreen());
        int blue = Adjust(color.GetBlue());
        return new ArgbColor(color.GetAlpha(), red, green, blue);
    }
    private int Adjust(int channel)
    {
        double value = ScaleMath.ToUnit(channel);
        double amount = GetOptions().GetValue();
        double result;
        if (amount > 0)
        {
            // Each channel blends toward 1: with amount 0.5, a channel at 0.2 becomes 0.2*0.5+0.5
            // = 0.6, and amount 1 gives 1.
            result = value * amount + (1 - amount);
        }
        else
        {
            // Each channel scales toward 0: with amount -0.5, 0.8 becomes 0.4, and amount -1 gives
            // 0.
            result = value * (1 + amount);
        }
        return ScaleMath.ToByte(result);
    }
    protected override ColorTransform Clone()
    {
        return new BrightnessTransform();
    }
}
