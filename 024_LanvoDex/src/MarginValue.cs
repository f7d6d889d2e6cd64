/// <summary>
/// Expands the margin shorthand into four side entries, top, bottom, left and right, taken from the
/// value groups that CssSelectorHelper.SplitIntoGroups finds. The number of groups decides which
/// group each side gets. An empty list or an unhandled group count raises TokenException.
/// CreateDefaultComponents supplies the four side defaults.
/// </summary>
internal class MarginValue : CssListProperty
{
    internal MarginValue(ComponentValue2 A_0, System.Collections.Generic.IList<ComponentValue2> A_1) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.Margin, A_0, A_1) {
    }

    private MarginValue() {
    }

    protected override ComponentList ParseMarginComponents(System.Collections.Generic.IList<ComponentValue2> A_0, ComponentList A_1) {
        if (A_0.Count == 0) {
            throw new TokenException(jai());
        }
        System.Collections.Generic.IList<System.Collections.Generic.IList<ComponentValue2>> groups = CssSelectorHelper.SplitIntoGroups(A_0);
        switch (groups.Count) {
            // One group is shared by all four sides.
            case 1:
                A_1.Add(new MarginTopComponent(jai(), groups[0]));
                A_1.Add(new MarginBottomValue(jai(), groups[0]));
                A_1.Add(new MarginLeftProperty(jai(), groups[0]));
                A_1.Add(new MarginRightComponent(jai(), groups[0]));
                break;
            // Two groups: top and bottom take the first, left and right the second.
            case 2:
                A_1.Add(new MarginTopComponent(jai(), groups[0]));
                A_1.Add(new MarginBottomValue(jai(), groups[0]));
                A_1.Add(new MarginLeftProperty(jai(), groups[1]));
                A_1.Add(new MarginRightComponent(jai(), groups[1]));
                break;
            // Three groups: the first is top, the second is both left and right, and the third is
            // bottom.
            case 3:
                A_1.Add(new MarginTopComponent(jai(), groups[0]));
                A_1.Add(new MarginBottomValue(jai(), groups[2]));
                A_1.Add(new MarginLeftProperty(jai(), groups[1]));
                A_1.Add(new MarginRightComponent(jai(), groups[1]));
                break;
            // Four groups run top, right, bottom, left, e.g. the third is bottom and the fourth is
            // left, though the adds stay in top, bottom, left, right order.
            case 4:
                A_1.Add(new MarginTopComponent(jai(), groups[0]));
                A_1.Add(new MarginBottomValue(jai(), groups[2]));
                A_1.Add(new MarginLeftProperty(jai(), groups[3]));
                A_1.Add(new MarginRightComponent(jai(), groups[1]));
                break;
            // Any other count, such as five groups, is rejected.
            default:
                throw new TokenException(jai());
        }
        return A_1;
    }

    protected override ComponentList CreateDefaultComponents() {
        ComponentList a = new ComponentList();
        a.Add(MarginTopComponent.uol());
        a.Add(MarginBottomValue.CreateDefault());
        a.Add(MarginLeftProperty.CreateInitial());
        a.Add(MarginRightComponent.wns());
        return a;
    }

    protected override PropertyBase<BackgroundValue2> CreateParser() {
        return new MarginValue();
    }
}
