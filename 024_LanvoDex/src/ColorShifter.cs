/// <summary>
/// Shifts a color's hue by the amount from GetShift: the input is loaded into a ColorAccumulator,
/// the amount is added to its hue, and the result is rebuilt with the input's alpha kept; CreateNew
/// returns a fresh ColorShifter.
/// </summary>
internal class ColorShifter : ColorTransform {
    public override RgbTriple Adjust(RgbTriple color) {
        ColorAccumulator accumulator = new ColorAccumulator(color);
        accumulator.SetHue(accumulator.GetHue() + this.GetShift().GetAmount());
        return new RgbTriple(color.GetAlpha(), accumulator.ToRgb());
    }

    protected override ColorTransform CreateNew() {
        return new ColorShifter();
    }
}
