/*
 * Media condition comparing the context's metric with an integer, where 0 means any positive
 * metric.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ValueEqualityRule : IntegerPropertyBase, ICondition {
    public ValueEqualityRule(Token A_0, Token A_1) : base(A_0, A_1)
    {
        if (GetIntValue() < 0)
            throw new UnexpectedTokenException(A_1);
    }

    public ValueEqualityRule(Token A_0) : base(A_0, 0)
    {
    }

    public override bool Matches(MediaContext A_0)
    {
        // A zero, from the one-token form or an explicit 0, matches any metric above 0 instead of
        // exactly 0.
        if (GetIntValue() == 0)
            return A_0.Metrics.GetValue() > GetIntValue();
        else
            return A_0.Metrics.GetValue() == GetIntValue();
    }
}
