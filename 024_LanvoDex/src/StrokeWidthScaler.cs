/// <summary>
/// Multiplies the sample's input by the settings factor through an Accumulator and returns a sample
/// with the same id and the product; only the two-argument constructor is used.
/// </summary>
internal class StrokeWidthScaler : Filter
{
    public override Sample Apply(Sample sample)
    {
        Accumulator accumulator = new Accumulator(sample);
        accumulator.SetResult(accumulator.GetInput() * GetSettings().GetFactor());
        return new Sample(sample.GetId(), accumulator.GetResult());
    }

    protected override Filter CreateCopy()
    {
        return new StrokeWidthScaler();
    }

    public StrokeWidthScaler()
    {
    }
}
