/// <summary>
/// Matches a box only when both wrapped conditions match, and checks the second only after the
/// first succeeds. ToString joins the two conditions with a separator string from PdfNamedAction.b.
/// </summary>
internal class AndCondition : CompositeConditionBase, ICondition {

    public AndCondition(ICondition first, ICondition second) {
        tyx = first;
        tyy = second;
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutBox box) {
        if (tyx.__n785f3ec7eb32f30b90cd0fcf(box)) {
            return tyy.__n785f3ec7eb32f30b90cd0fcf(box);
        }
        return false;
    }

    public override string ToString() {
        int stringKey = 9;
        return tyx + LanvoDex.Actions.PdfNamedAction.b("", stringKey) + tyy;
    }
}
