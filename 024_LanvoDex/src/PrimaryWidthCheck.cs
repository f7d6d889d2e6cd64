/// <summary>
/// Matches bounds whose ᜁ() Width equals ᜀ().ᜇ(); both nodes pass straight to RuleBase.
/// </summary>
internal class PrimaryWidthCheck : RuleBase, IRowMatcher
{
   public PrimaryWidthCheck(LayoutNode first, LayoutNode second) : base(first, second)
    {
    }
    public override bool Matches(ItemBounds bounds)
    {
        return ᜀ().ᜇ() == bounds.ᜁ().Width;
    }
}
