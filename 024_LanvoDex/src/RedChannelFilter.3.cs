/// <summary>
/// Sets red to 255 times the parameter value through ColorMath.ToByte, keeping alpha, green and
/// blue; 0.5 gives 127.5 before conversion.
/// </summary>
internal class RedChannelFilter : ImageFilter {
    public override ColorSample Transform(ColorSample sample) {
        return new ColorSample(sample.GetAlpha(), ColorMath.ToByte(255d * GetParameter().GetValue()), sample.GetGreen(), sample.GetBlue());
    }

    protected override ImageFilter Clone() {
        return new RedChannelFilter();
    }

    public RedChannelFilter() {
    }
}
