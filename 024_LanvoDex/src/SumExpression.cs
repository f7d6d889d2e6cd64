/// <summary>
/// Evaluates to the sum of the values that the sources from ᜁ() and ᜂ() give for the same
/// DataPoint. ToString joins both around a string fetched with key 4.
/// </summary>
internal class SumExpression : BinaryOperation
{
    public SumExpression(MeasureSource A_0, MeasureSource A_1)
        : base(A_0, A_1)
    {
    }

    protected internal override double Evaluate(DataPoint A_0)
    {
        return ᜁ().Evaluate(A_0) + ᜂ().Evaluate(A_0);
    }

    public override string ToString()
    {
        int stringKey = 4;
        return string.Concat(ᜁ(), LanvoDex.Actions.PdfNamedAction.b("", stringKey), ᜂ());
    }
}
