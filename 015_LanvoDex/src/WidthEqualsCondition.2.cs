/// <summary>
/// Matches a box only when its wjs() width equals the stored length kwa().ivw() exactly;
/// MaxWidthCondition and MinWidthCondition2 override this comparison.
/// </summary>
internal class WidthEqualsCondition : ComparisonBase, Block2 {
    public WidthEqualsCondition(CssToken nameToken, CssToken valueToken) : base(nameToken, valueToken) {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutBox3 box) {
        return kwa().ivw() == box.wjs().Width;
    }

}
