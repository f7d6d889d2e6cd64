/*
 * Media condition true when the context's metric is at least the given integer; a negative integer
 * is rejected naming the value token.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MinimumValueRule : IntegerPropertyBase, ICondition {
    public MinimumValueRule(Token A_0, Token A_1) : base(A_0, A_1)
    {
        if (GetIntValue() < 0)
            throw new UnexpectedTokenException(A_1);
    }

    public override bool Matches(MediaContext A_0)
    {
        return A_0.Metrics.GetValue() >= this.GetIntValue();
    }
}
