class BrightnessColorConverter : spr⃔
{
    public BrightnessColorConverter()
    {
    }

    public BrightnessColorConverter(ConverterOptions options)
    {
        ᜀ(options);
    }

    public override Color Convert(Color color)
    {
        int lightness = AdjustComponent(color.ᜃ());
        int saturation = AdjustComponent(color.ᜆ());
        int brightness = AdjustComponent(color.ᜄ());
        return new Color(color.ᜁ(), lightness, saturation, brightness);
    }

    /// <summary>
    /// Converts the channel with sprᩱ.ᜀ, scales it by the factor from ᜂ().ᜀ() and converts back, so
    /// Convert applies the same rule to the three channels.
    /// </summary>
    private int AdjustComponent(int value)
    {
        double num = sprᩱ.ᜀ(value);
        double num2 = ᜂ().ᜀ();
        // A positive factor f pulls the value toward 1.0: with 0.4 and f = 0.5, 0.4 * 0.5 + 0.5 =
        // 0.7.
        if (num2 > 0.0)
        {
            num = (num * num2 + (1.0 - num2));
        }
        else
        {
            // A negative or zero factor scales toward zero: 0.4 with f = -0.5 gives 0.2.
            num *= (1.0 + num2);
        }
        return sprᩱ.ᜀ(num);
    }

    protected override spr⃔ Create()
    {
        return new BrightnessColorConverter();
    }
}
