internal partial class PositionSpecifier : SpecifierBase, ISpecifier<StyledElement> {
    /// <summary>
    /// The given positions are copied into a list. An empty argument list means no element matches.
    /// </summary>
    public PositionSpecifier(params LanvoDex.General.Paper.Css.Model.PositionType[] positions) { positionTypes = new System.Collections.Generic.List<LanvoDex.General.Paper.Css.Model.PositionType>(positions); }

    /// <summary>
    /// The properties are cast with as, so properties that are not BoxProperties give null before
    /// Position() is called.
    /// </summary>
    public override bool Matches(StyledElement element) { return positionTypes.Contains((element.Properties() as BoxProperties).Position()); }
}
