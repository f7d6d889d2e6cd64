/// <summary>
/// Binds the GridRow property type to a GridColumnValue, the same value type GridColumnSpec uses,
/// so rows parse auto or one or two line tokens exactly as columns do; the default comes from
/// GridColumnValue.CreateAuto().
/// </summary>
internal class GridRowSpec : PropertyBase<GridColumnValue> {
	internal GridRowSpec(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRow, nameToken, valueTokens) {
	}

	private GridRowSpec(GridColumnValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRow, value) {
	}

	private GridRowSpec() {
	}

	internal override GridColumnValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
		return new GridColumnValue(tokens);
	}

	protected override PropertyBase<GridColumnValue> CreateInstance() {
		return new GridRowSpec();
	}

	internal static GridRowSpec CreateDefault() {
		return new GridRowSpec(GridColumnValue.CreateAuto());
	}

}
