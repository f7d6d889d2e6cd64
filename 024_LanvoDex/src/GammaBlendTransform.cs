/// <summary>
/// Adjusts red, green and blue by the option value while keeping alpha, working on each channel as
/// converted by MathHelper.ToUnit and converting back with FromUnit.
/// </summary>
internal class GammaBlendTransform : PixelFilter {
    public GammaBlendTransform() {
    }

    public GammaBlendTransform(TransformOptions options) {
        Options(options);
    }

    public override PixelColor Apply(PixelColor color) {
        int red = AdjustChannel(color.Red());
        int green = AdjustChannel(color.Green());
        int blue = AdjustChannel(color.Blue());
        return new PixelColor(color.Alpha(), red, green, blue);
    }

    private int AdjustChannel(int channel) {
        double value = MathHelper.ToUnit(channel);
        double amount = Options().Value();
        // A positive amount blends toward 1, so amount 0.5 maps 0.2 to 0.6; otherwise the value is
        // scaled, so -0.5 maps 0.8 to 0.4 and 0 leaves it as it is.
        if (amount > 0d) {
            value = value * amount + (1d - amount);
        } else {
            value *= 1d + amount;
        }
        return MathHelper.FromUnit(value);
    }

    protected override PixelFilter CreateNew() {
        return new GammaBlendTransform();
    }
}
