/*
 * Evaluates to the apyv() of the first context.aspp() entry whose apyw() equals the uppercased
 * name, or NaN when no entry matches; Describe returns that name.
 */
using System;

internal class NameMatchEvaluator : ChartSeries
{
    private string name;

    public NameMatchEvaluator(string name)
    {
        this.name = name.ToUpper();
    }

    protected internal override double Evaluate(ChartIndex context)
    {
        foreach (NumericTerm entry in context.aspp())
        {
            if (entry.apyw().Equals(this.name))
            {
                return entry.apyv();
            }
        }
        return Double.NaN;
    }

    public override string Describe()
    {
        return this.name;
    }
}
