internal class SumExpression : ComparisonBase
{
    public SumExpression(ChartSeries left, ChartSeries right)
        : base(left, right)
    {
    }

    protected internal override double Evaluate(ChartIndex context)
    {
        return lmc().llx(context) + lmd().llx(context);
    }

    public override string Describe()
    {
        return lmc() + " + " + lmd();
    }
}
