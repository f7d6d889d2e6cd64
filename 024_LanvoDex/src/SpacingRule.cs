internal partial class SpacingRule : ScopedRule
{
    /// <summary>
    /// Stores kind in agfw and amount in agfv; IsMatch reads both, and both are copied into the
    /// single RuleSegment.
    /// </summary>
    public SpacingRule(RuleContext context, int position, int kind, int amount) : base(context, position)
    {
        agfw = kind;
        agfv = amount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsMatch()
    {
        // Matches only when kind is 3 and amount is 0; kind 3 with amount 2 fails, and so does
        // kind 1 with amount 0.
        if (agfw != 3)
        {
            return false;
        }
        return agfv == 0;
    }

    protected override RuleNode[] __nef2d127de37b942baad06145()
    {
        return new RuleNode[1]
        {
            new RuleSegment(agfw, agfv, tuf, tue)
        };
    }
}
