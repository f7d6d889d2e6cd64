/// <summary>
/// Matches bounds whose ᜆ() Width exactly equals ᜀ().ᜇ(); the constructor only forwards both nodes.
/// </summary>
internal class SecondaryWidthCheck : RuleBase, IRowMatcher {
    public SecondaryWidthCheck(LayoutNode first, LayoutNode second) : base(first, second) {
    }
    public override bool Matches(ItemBounds bounds) {
        return ᜀ().ᜇ() == bounds.ᜆ().Width;
    }
}
