/// <summary>
/// Grid-rows property whose Header wraps the whole token list in a GridRowsValue, with
/// GridRowsValue.Default() as the default.
/// </summary>
internal class GridRowsProperty : TypedProperty<GridRowsValue> {
    internal GridRowsProperty(TokenReader nameToken, System.Collections.Generic.IList<TokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRows, nameToken, tokens) {
    }
    /// <summary>
    /// This constructor is private, so within this class the only caller that sets a value directly
    /// is Default.
    /// </summary>
    private GridRowsProperty(GridRowsValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRows, value) {
    }
    private GridRowsProperty() {
    }
    internal override GridRowsValue Header(System.Collections.Generic.IList<TokenReader> tokens) {
        return new GridRowsValue(tokens);
    }
    protected override TypedProperty<GridRowsValue> CreateEmpty() {
        return new GridRowsProperty();
    }
    internal static GridRowsProperty Default() {
        return new GridRowsProperty(GridRowsValue.Default());
    }
}
