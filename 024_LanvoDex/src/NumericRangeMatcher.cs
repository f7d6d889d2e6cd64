/// <summary>
/// Checks the element's name and required attributes first, then reads an integer value and
/// optional integer bounds from attributes. The match is true when the value falls outside the
/// bounds. If any required check fails, or the value is not an integer, the result is false.
/// </summary>
internal class NumericRangeMatcher : RuleBase
{
    public NumericRangeMatcher(CssToken token) : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        if (!context.Element.Name.Equals(""))
        {
            return false;
        }

        if (!CssSelector.HasAttribute(context.Element, ""))
        {
            return false;
        }

        if (!CssSelector.AttributeEquals(context.Element, "", "", true))
        {
            return false;
        }

        if (!CssSelector.HasAttribute(context.Element, ""))
        {
            return false;
        }

        string text = CssSelector.GetAttribute(context.Element, "");
        int value;
        if (!int.TryParse(text, out value))
        {
            return false;
        }

        // A missing or non-integer lower bound becomes int.MinValue, so it can never reject a
        // value.
        int min;
        if (CssSelector.HasAttribute(context.Element, ""))
        {
            text = CssSelector.GetAttribute(context.Element, "");
            if (!int.TryParse(text, out min))
            {
                min = int.MinValue;
            }
        }
        else
        {
            min = int.MinValue;
        }

        // A missing or non-integer upper bound becomes int.MaxValue in the same way.
        int max;
        if (CssSelector.HasAttribute(context.Element, ""))
        {
            text = CssSelector.GetAttribute(context.Element, "");
            if (!int.TryParse(text, out max))
            {
                max = int.MaxValue;
            }
        }
        else
        {
            max = int.MaxValue;
        }

        // The result is true when the value lies outside the bounds: value 5 with min 10 gives
        // true, and value 5 with min 1 and max 10 gives false.
        if (value < min)
        {
            return true;
        }

        return max < value;
    }
}
