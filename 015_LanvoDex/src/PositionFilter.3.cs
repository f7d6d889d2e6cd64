internal partial class PositionFilter : FilterBase, IFilter<CssBox> {
    /// <summary>
    /// With no positions passed, the list is empty and Matches returns false.
    /// </summary>
    public PositionFilter(params LanvoDex.General.Paper.Css.Model.PositionType[] positions) {
        Positions = new System.Collections.Generic.List<LanvoDex.General.Paper.Css.Model.PositionType>(positions);
    }
    public override bool Matches(CssBox box) {
        PropertyContext context = box.Context as PropertyContext;
        // The position comes from the box's context, read as a PropertyContext.
        return Positions.Contains(context.Position);
    }
}
