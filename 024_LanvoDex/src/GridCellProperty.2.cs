/// <summary>
/// Binds the GridCell property type to a GridCellValue. After reader.adwt(), Parse returns
/// GridCellValue.jqa() when reader.adws() is true and otherwise wraps the token from reader.adwr().
/// </summary>
internal class GridCellProperty : PropertyBase<GridCellValue> {
	internal GridCellProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridCell, nameToken, valueTokens) {
	}

	private GridCellProperty(GridCellValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridCell, value) {
	}

	private GridCellProperty() {
	}

	internal override GridCellValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
		TokenReader reader = new TokenReader(jrx(), tokens);
		reader.adwt();
		if (reader.adws()) {
			return GridCellValue.jqa();
		}

		return new GridCellValue(reader.adwr());
	}

	protected override PropertyBase<GridCellValue> CreateInstance() {
		return new GridCellProperty();
	}

	/// <summary>
	/// Goes through the same GridCellValue.jqa() that Parse returns in the adws() case.
	/// </summary>
	internal static GridCellProperty CreateDefault() {
		return new GridCellProperty(GridCellValue.jqa());
	}

}
