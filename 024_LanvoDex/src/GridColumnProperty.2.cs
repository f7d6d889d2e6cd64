/// <summary>
/// Models the CSS grid-column property. The token constructor tags it as GridColumn and passes the
/// tokens to the base class, which turns them into a GridLineValue through CreateValue. Create
/// builds an instance whose value is an auto grid line.
/// </summary>
internal class GridColumnProperty : CssPropertyBase<GridLineValue> {
    internal GridColumnProperty(CssToken2 accessor, System.Collections.Generic.IList<CssToken2> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumn, accessor, tokens) {
    }

    private GridColumnProperty(GridLineValue sample) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumn, sample) {
    }

    private GridColumnProperty() {
    }

    internal override GridLineValue CreateValue(System.Collections.Generic.IList<CssToken2> tokens) {
        return new GridLineValue(tokens);
    }

    /// <summary>
    /// Returns a bare instance from the parameterless constructor, so no property type or value is
    /// set.
    /// </summary>
    protected override CssPropertyBase<GridLineValue> CreateValue() {
        return new GridColumnProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static GridColumnProperty Create() {
        return new GridColumnProperty(GridLineValue.CreateAuto());
    }
}
