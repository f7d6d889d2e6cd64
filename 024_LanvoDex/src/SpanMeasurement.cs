/// <summary>
/// Difference evaluates both operands against the same data points and subtracts lma's result from
/// llz's, and ToString shows them as "llz - lma".
/// </summary>
internal class SpanMeasurement : Measurement
{
    public SpanMeasurement(CssValue A_0, CssValue A_1) : base(A_0, A_1)
    {
    }

    protected internal override double Difference(DataPointCollection A_0)
    {
        return this.llz().llu(A_0) - this.lma().llu(A_0);
    }

    public override string ToString()
    {
        return this.llz() + " - " + this.lma();
    }
}
