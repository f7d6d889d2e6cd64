/// <summary>
/// Object-position property that keeps all of its tokens together as one CssValueList instead of
/// interpreting them one by one.
/// </summary>
internal class ObjectPositionProperty : CssProperty<CssValueList> {
	private ObjectPositionProperty() {
	}

	internal ObjectPositionProperty(CssValue keyword, System.Collections.Generic.IList<CssValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, keyword, values) {
	}

	internal ObjectPositionProperty(CssValueList value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, value) {
	}

	/// <summary>
	/// Any non-empty sequence is accepted as-is, with no check on count or token type. Only an
	/// empty list throws, and the exception reports the ivh() value.
	/// </summary>
	internal override CssValueList ParseValue(System.Collections.Generic.IList<CssValue> values) {
		if (values.Count == 0) {
			throw new CssParseException(this.ivh());
		}
		return new CssValueList(values);
	}

	protected override CssProperty<CssValueList> CreateDefault() {
		return new ObjectPositionProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static ObjectPositionProperty CreateDefaultInstance() {
		return new ObjectPositionProperty(CssValueList.lhe());
	}
}
