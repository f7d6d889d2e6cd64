/*
 * Matches when base.ᜀ().ᜇ() is at least A_0.ᜆ().Width, with equality included.
 */
using LanvoDex;
using LanvoDex.General.Paper.Css.Parser;

internal class MinWidthCondition : SizeMatchRule
{
    public MinWidthCondition(TokenReader A_0, TokenReader A_1) : base(A_0, A_1)
    {
    }
    public override bool MatchesWidth(sprᾁ A_0)
    {
        return base.ᜀ().ᜇ() >= A_0.ᜆ().Width;
    }
}
