/// <summary>
/// Matches a box by comparing box.wju().wkd() with the stored value suh(): a stored 0 matches any
/// result above zero, any other value needs equality, and negative values throw at construction.
/// </summary>
internal class IndexCondition : spr6271, Block2 {
    public IndexCondition(CssToken nameToken, CssToken valueToken) : base(nameToken, valueToken) {
        if (suh() < 0) {
            throw new CssUnexpectedTokenException(valueToken);
        }
    }

    public IndexCondition(CssToken nameToken) : base(nameToken, 0) {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutBox3 box) {
        if (suh() == 0) {
            return box.wju().wkd() > suh();
        }

        return box.wju().wkd() == suh();
    }

}
