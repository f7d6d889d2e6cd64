/// <summary>
/// Adds fmy().wir() to the accumulator's wwn() value, then builds a new Sample from A_0.qnm() and
/// wwm().
/// </summary>
class SpacingAdjuster : AdjusterBase
{
    public override Sample __n5feceb66ffc86f38d952786c(Sample A_0)
    {
        PhaseAccumulator accumulator = new PhaseAccumulator(A_0);
        accumulator.wwl(accumulator.wwn() + fmy().wir());
        return new Sample(A_0.qnm(), accumulator.wwm());
    }

    protected override AdjusterBase __n5feceb66ffc86f38d952786c()
    {
        return new SpacingAdjuster();
    }

}
