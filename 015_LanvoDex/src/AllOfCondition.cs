/// <summary>
/// Combines two conditions so a box matches only when both do; the second is checked only after the
/// first passes, and ToString places the PdfNamedAction.b text between the two conditions.
/// </summary>
internal class AllOfCondition : CompositeConditionBase, Block2 {
    public AllOfCondition(Block2 first, Block2 second) {
        sui = first;
        suj = second;
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutBox3 box) {
        if (sui.__n785f3ec7eb32f30b90cd0fcf(box)) {
            return suj.__n785f3ec7eb32f30b90cd0fcf(box);
        }

        return false;
    }

    public override string ToString() {
        return string.Concat(sui, LanvoDex.Actions.PdfNamedAction.b("", 6), suj);
    }

}
