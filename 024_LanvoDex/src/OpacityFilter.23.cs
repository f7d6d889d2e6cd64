/// <summary>
/// Scales each sample's alpha by the parameter value through ColorMath.ToByte, passing the original
/// sample for the rest.
/// </summary>
internal class OpacityFilter : ImageFilter {
    public override ColorSample Transform(ColorSample sample) {
        return new ColorSample(ColorMath.ToByte(sample.GetAlpha() * GetParameter().GetValue()), sample);
    }

    protected override ImageFilter Clone() {
        return new OpacityFilter();
    }

    public OpacityFilter() {
    }
}
