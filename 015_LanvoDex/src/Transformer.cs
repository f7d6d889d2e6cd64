/// <summary>
/// Wraps the Area in an Accumulator, multiplies its amount by the argument value, and returns
/// Component1 paired with the scaled total.
/// </summary>
internal class Transformer : ITransformer
{
    public override Area Apply(Area A_0)
    {
        Accumulator accumulator = new Accumulator(A_0);
        accumulator.SetTotal(accumulator.Amount() * this.Argument().Value());
        return new Area(A_0.Component1(), accumulator.Total());
    }

    protected override ITransformer Create()
    {
        return new Transformer();
    }
}
