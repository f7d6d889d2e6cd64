/// <summary>
/// Inverts a sample by subtracting its last three components from 255, so 200 becomes 55, and keeps
/// the first component unchanged.
/// </summary>
internal class InvertColorFilter : ColorFilterBase, IColorFilter {
    public override Sample Apply(Sample sample)
    {
        return new Sample(sample.yry(), 255 - sample.yrz(), 255 - sample.ysa(), 255 - sample.ysb());
    }
    public override IColorFilter Clone()
    {
        return new InvertColorFilter();
    }
    public InvertColorFilter()
    {
    }
}
