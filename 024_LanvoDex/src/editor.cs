/// <summary>
/// Two ColorFilter subclasses recolor one PixelColor using the filter's parameter value: one shifts
/// brightness through a ColorAdjuster, the other sets alpha from the parameter; each Clone returns
/// a fresh instance of its own type.
/// </summary>
internal class BrightnessFilter : ColorFilter {
    public override PixelColor Apply(PixelColor A_0) {
        ColorAdjuster point = new ColorAdjuster(A_0);
        // The parameter is added to the current brightness.
        point.SetBrightness(point.GetBrightness() + GetParameter().GetValue());
        return new PixelColor(A_0.GetRed(), point.GetAdjusted());
    }
    protected override ColorFilter Clone() {
        return new BrightnessFilter();
    }
}

internal class OpacityFilter : ColorFilter {
    public override PixelColor Apply(PixelColor A_0) {
        // A parameter of 0.5 gives 127.5 before Clamp; red, green and blue pass through unchanged.
        return new PixelColor(A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue(), AlphaCalculator.Clamp(255.0 * GetParameter().GetValue()));
    }
    protected override ColorFilter Clone() {
        return new OpacityFilter();
    }
}
