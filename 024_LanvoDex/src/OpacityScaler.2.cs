/// <summary>
/// Builds a new sample whose value is 255 times the settings factor, rounded, keeping the sample's
/// id, start and end.
/// </summary>
internal class OpacityScaler : Filter
{
    public override Sample Apply(Sample sample)
    {
        return new Sample(sample.GetId(), AngleConverter.Round(255d * GetSettings().GetFactor()), sample.GetStart(), sample.GetEnd());
    }

    protected override Filter CreateCopy()
    {
        return new OpacityScaler();
    }

    public OpacityScaler()
    {
    }
}
