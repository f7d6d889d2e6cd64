/// <summary>
/// Scales the input color's components by the filter parameter through a ColorAccumulator, then
/// builds a new color in the original color space from the scaled components.
/// </summary>
internal class TintFilter : ColorFilterBase
{
    // Overriden method.
    public override FilterColor Apply(FilterColor color)
    {
        ColorAccumulator modifiedImageData = new ColorAccumulator(color);
        modifiedImageData.Scale(GetParameter().GetValue());
        return new FilterColor(color.GetColorSpace(), modifiedImageData.GetComponents());
    }
    protected override ColorFilterBase CreateNew()
    {
        return new TintFilter();
    }
}
