/*
 * Pairs two axis sources; the difference for a selector is lqn's value minus lqo's, so a reversed
 * pair gives a negative result.
 */
using LanvoDex.Actions;

internal class ValueRange : ValueRangeBase
{
    public ValueRange(AxisSource A_0, AxisSource A_1) : base(A_0, A_1)
    {
    }

    protected internal override double GetDifference(ValueSelector selector)
    {
        return lqn().lqi(selector) - lqo().lqi(selector);
    }

    public override string ToString()
    {
        return lqn() + PdfNamedAction.b("", 8) + lqo();
    }
}
