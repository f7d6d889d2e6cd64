/// <summary>
/// Multiplies a Pair's third component by the options factor and rounds it, leaving the other three
/// unchanged.
/// </summary>
internal class ThirdValueScaleStep : Step
{
    public override Pair Apply(Pair value)
    {
        return new Pair(value.First(), value.Second(), NumberUtil.RoundToInt(value.Third() * GetOptions().GetFactor()), value.Fourth());
    }

    protected override Step CreateCopy()
    {
        return new ThirdValueScaleStep();
    }

    public ThirdValueScaleStep()
    {
    }
}
