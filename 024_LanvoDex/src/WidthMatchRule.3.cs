/// <summary>
/// Matches a target only when a value taken from this rule equals the target's Width exactly.
/// </summary>
internal class WidthMatchRule : NodeRuleBase, IMatcher
{
    public WidthMatchRule(CssTokenStream name, CssTokenStream value) : base(name, value)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(IMatchTarget target)
    {
        return lpj().jjj() == target.yoe().Width;
    }
}
