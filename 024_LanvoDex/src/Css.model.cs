/*
 * Matchers that decide whether a condition holds for a LayoutContext2: one compares a count from
 * the context with a fixed number, one bounds a width, and one joins two conditions so both must
 * hold.
 */
using LanvoDex.Actions;

#region BorderLength

internal class CountMatcher : CountConditionBase, IMatchCondition
{
    public CountMatcher(CssToken feature, CssToken value)
        : base(feature, value)
    {
        // A negative value is rejected when the matcher is built.
        if (tss() < 0)
        {
            throw new CssParseException(value);
        }
    }

    public CountMatcher(CssToken feature)
        : base(feature, 0)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext2 context)
    {
        // When tss() is zero, any count above zero matches; otherwise the count must equal tss()
        // exactly, so a value of 3 matches only a count of 3.
        if (0 == tss())
        {
            return context.xra().xrj() > tss();
        }
        else
        {
            return context.xra().xrj() == tss();
        }
    }
}

internal class WidthAtLeastMatcher : WidthEqualsMatcher
{
    public WidthAtLeastMatcher(CssToken feature, CssToken value)
        : base(feature, value)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext2 context)
    {
        return lhu().jds() >= context.xqy().Width;
    }
}

internal partial class CombinedMatcher : MatcherBase, IMatchCondition
{
    public CombinedMatcher(IMatchCondition first, IMatchCondition second)
    {
        firstMatcher = first;
        secondMatcher = second;
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext2 context)
    {
        // The second condition is tested only when the first holds, so a false first result skips
        // it.
        if (firstMatcher.__n785f3ec7eb32f30b90cd0fcf(context))
        {
            return secondMatcher.__n785f3ec7eb32f30b90cd0fcf(context);
        }
        return false;
    }

    public override string ToString()
    {
        // The text is the two matchers' string forms with the result of PdfNamedAction.b between
        // them.
        return string.Concat(firstMatcher, PdfNamedAction.b("", 16), secondMatcher);
    }
}
#endregion
