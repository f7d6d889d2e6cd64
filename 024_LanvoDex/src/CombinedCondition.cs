/*
 * Joins two selectors so that both must match, and prints them concatenated with nothing between.
 */
using LanvoDex;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
internal class CombinedCondition : BinaryExpression
{
    public CombinedCondition(SelectorBase A_0, SelectorBase A_1) : base(A_0, A_1)
    {
    }
    internal override bool Matches(DisposableScope A_0)
    {
        // The non-short-circuit & evaluates Right even when Left already failed.
        return Left().ᜁ(A_0) & Right().ᜁ(A_0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override string BuildSelectorText()
    {
        return Left().ToString() + Right().ToString();
    }
}
