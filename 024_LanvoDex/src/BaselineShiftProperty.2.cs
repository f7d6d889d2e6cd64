/// <summary>
/// Binds the BaselineShift property type to a BaselineShiftValue, built from declaration tokens or
/// from a given value; CreateInstance supplies a blank instance and CreateDefault a default one.
/// </summary>
internal class BaselineShiftProperty : PropertyBase<BaselineShiftValue> {
	internal BaselineShiftProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BaselineShift, nameToken, valueTokens) {
	}

	internal BaselineShiftProperty(BaselineShiftValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BaselineShift, value) {
	}

	private BaselineShiftProperty() {
	}

	internal override BaselineShiftValue Parse(System.Collections.Generic.IList<CssToken> tokens) {
		TokenReader reader = new TokenReader(jrx(), tokens);
		// Wraps the single token that reader.adwr() yields, and any further checking is left to
		// BaselineShiftValue's constructor.
		return new BaselineShiftValue(reader.adwr());
	}

	protected override PropertyBase<BaselineShiftValue> CreateInstance() {
		return new BaselineShiftProperty();
	}

	public static BaselineShiftProperty CreateDefault() {
		return new BaselineShiftProperty(BaselineShiftValue.CreateDefault());
	}

}
