using Imaging;
internal class BrightnessAdjuster : ColorAdjuster
{
    public BrightnessAdjuster()
    {
    }
    
    public BrightnessAdjuster(AdjusterOptions options)
    {
        this.Initialize(options);
    }
    
    /// <summary>
    /// Alpha passes through unchanged, while red, green and blue are each adjusted on their own
    /// with the same options amount.
    /// </summary>
    public override ColorValue Adjust(ColorValue color)
    {
        int red = this.AdjustComponent(color.GetRed());
        int green = this.AdjustComponent(color.GetGreen());
        int blue = this.AdjustComponent(color.GetBlue());
        return new ColorValue(color.GetAlpha(), red, green, blue);
    }
    
    private int AdjustComponent(int component)
    {
        double value = ColorMath2.ToUnit(component);
        double amount = this.GetOptions().GetAmount();
        // Zero takes the else branch, which multiplies by 1 and leaves the value unchanged; for a
        // positive amount, 0.25 with value 0.4 gives 0.1 + 0.75 = 0.85.
        if (amount > 0)
        {
            value = value * amount + (1.0 - amount);
        }
        else
        {
            // A negative amount scales the value toward zero: amount -0.5 with value 0.4 gives
            // 0.2.
            value *= 1.0 + amount;
        }
        return ColorMath2.FromUnit(value);
    }
    
    protected override ColorAdjuster Create()
    {
        return new BrightnessAdjuster();
    }
}
