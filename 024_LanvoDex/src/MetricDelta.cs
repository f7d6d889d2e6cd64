/// <summary>
/// Subtracts the ᜂ() side's Difference from the ᜁ() side's, so 7 and 3 give 4.
/// </summary>
internal class MetricDelta : ArithmeticFunction
{
    public MetricDelta(MetricSource A_0, MetricSource A_1)
        : base(A_0, A_1)
    {
    }

    protected internal override double Difference(EvaluationContext A_0)
    {
        return this.ᜁ().Difference(A_0) - this.ᜂ().Difference(A_0);
    }

    public override string ToString()
    {
        int num = 5;
        // Joins the two sides' text around the string from PdfNamedAction.b.
        return this.ᜁ() + LanvoDex.Actions.PdfNamedAction.b("", num) + this.ᜂ();
    }
}
