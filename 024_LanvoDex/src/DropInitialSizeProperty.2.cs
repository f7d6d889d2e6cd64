/// <summary>
/// Binds the DropInitialSize property type to a CssAutoValue, built from declaration tokens or from
/// a given value, with CreateDefault using CssAutoValue.CreateAuto().
/// </summary>
internal class DropInitialSizeProperty : PropertyBase<CssAutoValue> {
	internal DropInitialSizeProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialSize, nameToken, valueTokens) {
	}

	internal DropInitialSizeProperty(CssAutoValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialSize, value) {
	}

	private DropInitialSizeProperty() {
	}

	internal override CssAutoValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
		TokenReader reader = new TokenReader(jrx(), tokens);
		// Passes reader.adwr() straight to CssAutoValue without any token-type test of its own,
		// unlike the parsers that check their input.
		return new CssAutoValue(reader.adwr());
	}

	protected override PropertyBase<CssAutoValue> CreateInstance() {
		return new DropInitialSizeProperty();
	}

	public static DropInitialSizeProperty CreateDefault() {
		return new DropInitialSizeProperty(CssAutoValue.CreateAuto());
	}

}
