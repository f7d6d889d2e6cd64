/// <summary>
/// Binds the GridColumn property type to a GridColumnValue and hands the whole token list to
/// GridColumnValue's constructor, which accepts one or two tokens; the default is an auto value
/// from GridColumnValue.CreateAuto().
/// </summary>
internal class GridColumnSpec : PropertyBase<GridColumnValue> {
	internal GridColumnSpec(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumn, nameToken, valueTokens) {
	}

	private GridColumnSpec(GridColumnValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumn, value) {
	}

	private GridColumnSpec() {
	}

	internal override GridColumnValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
		return new GridColumnValue(tokens);
	}

	protected override PropertyBase<GridColumnValue> CreateInstance() {
		return new GridColumnSpec();
	}

	internal static GridColumnSpec CreateDefault() {
		return new GridColumnSpec(GridColumnValue.CreateAuto());
	}

}
