/*
 * Rule that matches when the inherited ᜀ check succeeds for the scope's origin element and the
 * scope.
 */
using LanvoDex.General.Paper.Css.Model;

internal class NodeMatchRule : MatchRule
{
    public NodeMatchRule(TokenReader reader)
    : base(reader)
    {
    }

    internal override bool Matches(DisposableScope scope)
    {
        if (!ᜀ(scope.Origin(), scope))
        {
            return false;
        }

        return true;
    }
}
