/// <summary>
/// Adds ᜂ().ᜀ() to an Accumulator wrapping the input and returns a new sprṹ; Clone makes a fresh
/// OffsetStage.
/// </summary>
internal class OffsetStage : sprṴ
{
    public override sprṹ Apply(sprṹ A_0)
    {
        Accumulator accumulator = new Accumulator(A_0);
        accumulator.ᜁ(accumulator.ᜀ() + ᜂ().ᜀ());
        return new sprṹ(A_0.ᜁ(), accumulator.ᜁ());
    }

    protected override sprṴ Clone()
    {
        return new OffsetStage();
    }
}
