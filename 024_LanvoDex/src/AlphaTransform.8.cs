/// <summary>
/// Replaces the sample's color with one taken from a ColorState whose value is set to the filter
/// parameter, keeping the original alpha.
/// </summary>
internal class AlphaTransform : ImageFilter {
    public override ColorSample Transform(ColorSample sample) {
        ColorState state = new ColorState(sample);
        state.SetValue(GetParameter().GetValue());
        return new ColorSample(sample.GetAlpha(), state.GetColor());
    }

    protected override ImageFilter Clone() {
        return new AlphaTransform();
    }

    public AlphaTransform() {
    }
}
