/// <summary>
/// Recomputes red, green and blue through AdjustChannel using the settings' parameter value. Alpha
/// is copied unchanged.
/// </summary>
internal class BrightnessFilter : ColorFilter
{
    
    public BrightnessFilter()
    {
    }
    
    public BrightnessFilter(ColorSettings A_0)
    {
        SetSettings(A_0);
    }
    
    public override ArgbColor Apply(ArgbColor A_0)
    {
        int red = AdjustChannel(A_0.GetRed());
        int green = AdjustChannel(A_0.GetGreen());
        int blue = AdjustChannel(A_0.GetBlue());
        return new ArgbColor(A_0.GetAlpha(), red, green, blue);
    }
    
    private int AdjustChannel(int A_0)
    {
        double value = ChannelConverter.ToUnit(A_0);
        double amount = GetParameter().GetValue();
        if (amount > 0d)
        {
            // A positive amount blends the channel toward 1. For example, amount 0.25 turns unit
            // value 0.5 into 0.125 + 0.75 = 0.875.
            value = value * amount + (1d - amount);
        }
        else
        {
            // A zero or negative amount scales the channel down. For example, amount -0.5 turns
            // 0.8 into 0.4.
            value *= 1d + amount;
        }
        
        return ChannelConverter.ToByte(value);
    }
    
    protected override ColorFilter Clone()
    {
        return new BrightnessFilter();
    }
}
