/*
 * Rebuilds an area from its original start and the result of an accumulator built on that area and
 * fed the source's evaluated value.
 */
using System.Windows;

internal class PairProcessor : ITransformer
{
    public override Area Process(Area area)
    {
        Accumulator accumulator = new Accumulator(area);
        accumulator.Add(this.GetSource().Evaluate());
        return new Area(area.GetStart(), accumulator.GetResult());
    }

    protected override ITransformer Create()
    {
        return new PairProcessor();
    }
}
