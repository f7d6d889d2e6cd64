/// <summary>
/// Multiplies the accumulator's ᜂ() value by this.ᜂ().ᜀ() and returns a new pair that keeps the
/// state's ᜁ() component.
/// </summary>
internal class OpacityScaler : LayoutTransform
{
    public override StatePair ScaleOpacity(StatePair state)
    {
        PairAccumulator accumulator = new PairAccumulator(state);
        accumulator.ᜂ(accumulator.ᜂ() * this.ᜂ().ᜀ());
        return new StatePair(state.ᜁ(), accumulator.ᜁ());
    }

    protected override LayoutTransform CreateNew()
    {
        return new OpacityScaler();
    }
}
