/// <summary>
/// Adjusts each color channel by a configured amount
/// </summary>
internal class ColorAdjuster : sprṷ
{
    /// <summary>
    /// Initializes a new instance of the ColorAdjuster class.
    /// </summary>
    public ColorAdjuster()
    {
    }

    /// <summary>
    /// Initializes a new instance of the ColorAdjuster class.
    /// </summary>
    /// <param name="profile">adjustment settings</param>
    public ColorAdjuster(AdjustmentSettings profile)
    {
        ᜀ(profile);
    }

    /// <summary>
    /// Adjust input channel values
    /// </summary>
    /// <param name="color">initial color</param>
    /// <returns>Transformed color</returns>
    public override sprṻ Transform(sprṻ color)
    {
        int value = Adjust(color.ᜃ());
        int value2 = Adjust(color.ᜆ());
        int value3 = Adjust(color.ᜄ());
        // Only the three adjusted channels change, and color.ᜁ() is passed through as it is.
        return new sprṻ(color.ᜁ(), value, value2, value3);
    }

    /// <summary>
    /// Apply the adjustment to a single channel value
    /// </summary>
    /// <param name="input">input value</param>
    /// <returns>Adjusted value</returns>
    private int Adjust(int input)
    {
        double num = ColorMath.ᜀ(input);
        // The amount is read again for every channel rather than stored once.
        double amount = ᜂ().ᜀ();

        // A positive amount blends toward 1.0: 0.2 with amount 0.5 gives 0.1 + 0.5 = 0.6, and an
        // amount of 1.0 leaves the value as it is. Zero or a negative amount scales down instead:
        // 0.8 with -0.25 gives 0.6, and zero leaves it unchanged.
        double val = amount switch
        {
            > 0.0 => num * amount + (1.0 - amount),
            _ => num * (1.0 + amount),
        };
        return ColorMath.ᜀ(val);
    }

    /// <summary>
    /// Clone object, make copy of current instance
    /// </summary>
    /// <returns>New instance of the object</returns>
    protected override sprṷ Clone()
    {
        return new ColorAdjuster();
    }
}
