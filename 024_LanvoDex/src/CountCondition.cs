/// <summary>
/// Accepts a negative value by throwing at construction. With a value of zero it matches when
/// box.xzb().xzk() exceeds zero; any other value must be met exactly.
/// </summary>
internal class CountCondition : ValueConditionBase, ICondition {
    public CountCondition(CssTerm term, CssTerm value)
        : base(term, value) {
        if (tyw() < 0) throw new CssParseException(value);
    }

    public CountCondition(CssTerm term) : base(term, 0) { }

    public override bool __n5feceb66ffc86f38d952786c(LayoutBox box) {
        if (tyw() == 0) {
            return box.xzb().xzk() > tyw();
        }
        return box.xzb().xzk() == tyw();
    }
}
