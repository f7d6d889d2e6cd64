/*
 * Two binary nodes: one subtracts the right operand's value span from the left's, and the other
 * matches only when both selectors match.
 */
using LanvoDex.Actions;

internal class ValueSpanCalculator : NamedActionBase
{
    public ValueSpanCalculator(mx left, mx right) : base(left, right)
    {
    }

    protected internal override double ComputeValueSpan(sprᦓ context)
    {
        return ᜁ().ComputeValueSpan(context) - ᜂ().ComputeValueSpan(context);
    }

    public override string BuildDisplayText()
    {
        int stringKey = 10;
        // Gives the left operand, a fixed separator, then the right operand.
        return ᜁ() + PdfNamedAction.b("", stringKey) + ᜂ();
    }
}

internal class CompositeMatcher : BinarySelector
{
    public CompositeMatcher(SimpleSelector left, SimpleSelector right) : base(left, right)
    {
    }

    internal override bool IsMatch(MatchContext context)
    {
        // Uses the non-short-circuit &, so both selectors are evaluated on every call.
        return ᜃ().ᜁ(context) & ᜂ().ᜁ(context);
    }

    internal override string GetKey()
    {
        return ᜃ().ToString() + ᜂ().ToString();
    }
}
