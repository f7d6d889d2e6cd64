/// <summary>
/// Builds a new color that keeps alpha, red and green and adds to blue the parameter times 255,
/// passed through AlphaCalculator.ToComponent; Create returns a fresh AlphaFilter.
/// </summary>
internal class AlphaFilter : ColorTransform {
    public override ArgbColor Apply(ArgbColor color) {
        return new ArgbColor(color.Alpha(), color.Red(), color.Green(), color.Blue() + AlphaCalculator.ToComponent(255d * Parameter().Value()));
    }
    protected override ColorTransform Create() {
        return new AlphaFilter();
    }
    public AlphaFilter() {
    }
}
