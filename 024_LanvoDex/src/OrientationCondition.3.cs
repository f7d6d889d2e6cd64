/// <summary>
/// A media-query condition that converts the value token's zct() text to an Orientation once, at
/// construction, and then accepts an item only when item.zhn() equals it.
/// </summary>
internal class OrientationCondition : MediaFactory, IAcceptor {
    private LanvoDex.General.Paper.Css.Orientation orientation;

    public OrientationCondition(CssTokenReader feature, CssTokenReader value) : base(feature, value) {
        this.orientation = EnumConverter.xgk<LanvoDex.General.Paper.Css.Orientation>().__n5feceb66ffc86f38d952786c(value.zct());
    }
    public override bool __n5feceb66ffc86f38d952786c(AcceptItem item) {
        return this.orientation == item.zhn();
    }
}
