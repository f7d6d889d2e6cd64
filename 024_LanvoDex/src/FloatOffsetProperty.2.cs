/// <summary>
/// Represents a FloatOffset property whose value is an OffsetValue, built either from CSS token
/// terms, which CreateValue turns into an OffsetValue, or from an existing value; CreateInstance
/// returns a blank instance through the private constructor.
/// </summary>
internal class FloatOffsetProperty : PropertyBase<OffsetValue> {
	protected override PropertyBase<OffsetValue> CreateInstance() {
		return new FloatOffsetProperty();
	}

	internal FloatOffsetProperty(CssTokenStream source, System.Collections.Generic.IList<CssTokenStream> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FloatOffset, source, terms) {
	}

	internal override OffsetValue CreateValue(System.Collections.Generic.IList<CssTokenStream> terms) {
		return new OffsetValue(terms);
	}

	internal FloatOffsetProperty(OffsetValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FloatOffset, value) {
	}

	private FloatOffsetProperty() {
	}

	/// <summary>
	/// Wraps the OffsetValue from ylc in a new FloatOffset property.
	/// </summary>
	public static FloatOffsetProperty CreateDefault() {
		return new FloatOffsetProperty(OffsetValue.ylc());
	}

}
