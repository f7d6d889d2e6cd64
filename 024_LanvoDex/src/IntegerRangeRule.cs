/// <summary>
/// Matches an element when its integer value lies between optional inclusive bounds. EvaluateRange
/// first requires three checks on the element to pass, then reads a current value, a lower bound
/// and an upper bound through Selector lookups. Any bound that is missing or does not parse falls
/// back to the matching int extreme.
/// </summary>
internal class IntegerRangeRule : AttributeSelector
{
    public IntegerRangeRule(CssTokenReader reader) : base(reader)
    {
    }

    internal override bool EvaluateRange(SelectorContext context)
    {
        int stringKey = 10;
        int current;
        int min;
        int max;
        string value;

        // If any of these three preconditions fails, the element is rejected before any value is
        // read.
        if (!context.Element().jms().Equals(LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
            return false;
        if (!Selector.joc(context.Element(), LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
            return false;
        if (!Selector.__n7902699be42c8a8e46fbbb45(context.Element(), LanvoDex.Actions.PdfNamedAction.b("", stringKey), LanvoDex.Actions.PdfNamedAction.b("", stringKey), true))
            return false;
        // With no current value to test, the element counts as a match, not a rejection.
        if (!Selector.joc(context.Element(), LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
            return true;

        value = Selector.__n7902699be42c8a8e46fbbb45(context.Element(), LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // A value that does not parse as an int also matches, so only a parsed number can be
        // rejected.
        if (!int.TryParse(value, out current))
            return true;

        if (Selector.joc(context.Element(), LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
        {
            value = Selector.__n7902699be42c8a8e46fbbb45(context.Element(), LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            // A missing or unparsable lower bound becomes int.MinValue, so it never rejects; the
            // upper bound below works the same way with int.MaxValue.
            if (!int.TryParse(value, out min))
                min = int.MinValue;
        }
        else
        {
            min = int.MinValue;
        }

        if (Selector.joc(context.Element(), LanvoDex.Actions.PdfNamedAction.b("", stringKey)))
        {
            value = Selector.__n7902699be42c8a8e46fbbb45(context.Element(), LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            if (!int.TryParse(value, out max))
                max = int.MaxValue;
        }
        else
        {
            max = int.MaxValue;
        }

        // Both bounds are inclusive: current 5 with min 5 and max 3 passes this test but fails 5
        // <= 3.
        if (min > current)
            return false;
        return current <= max;
    }
}
