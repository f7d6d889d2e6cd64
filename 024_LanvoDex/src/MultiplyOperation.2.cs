/*
 * A series node whose value is the product of its two child series at the given index, and whose
 * text is both children joined by a separator string.
 */
using LanvoDex.Actions;

class MultiplyOperation : ComparisonBase
{
    public MultiplyOperation(ChartSeries childX, ChartSeries childY)
        : base(childX, childY)
    { }

    protected internal override double Evaluate(ChartIndex duringArg)
    {
        return Left().Evaluate(duringArg) * Right().Evaluate(duringArg);
    }
    public override string ToString()
    {
        return Left() + PdfNamedAction.b("", 4) + Right();
    }
}
