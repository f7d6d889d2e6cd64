/*
 * Matches a layout box by its sibling count. An expected count of zero matches any box with at
 * least one sibling; otherwise the count must be equal, and negative expected counts are rejected.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ItemCountCondition : CountCondition, ICondition {
    public ItemCountCondition(ComponentValue feature, ComponentValue value) : base(feature, value) { if (GetExpectedCount() < 0) throw new InvalidValueException(value); }
    public ItemCountCondition(ComponentValue feature) : base(feature, 0) { }
    public override bool Matches(ILayoutBox box) {
        if (0 == GetExpectedCount()) return box.GetSiblings().GetCount() > GetExpectedCount();
        else if (box.GetSiblings().GetCount() != GetExpectedCount()) return false;
        return true;
    }
}
