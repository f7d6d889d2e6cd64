/// <summary>
/// Multiplies each sample's value by the configured scale factor, keeping the sample's original
/// position.
/// </summary>
internal class ScaleStep : SampleStep {
    public override Sample Apply(Sample sample)
    {
        Accumulator accumulator = new Accumulator(sample);
        // Reads, scales and writes back the value through the accumulator, whose Result becomes
        // the new sample's value.
        accumulator.SetValue(accumulator.GetValue() * Settings().ScaleFactor());
        return new Sample(sample.Position(), accumulator.Result());
    }

    protected override SampleStep CreateInstance()
    {
        return new ScaleStep();
    }
}
