/// <summary>
/// Enum-backed overflow-wrap property. Parsing of keyword tokens is left to CssEnumProperty, and a
/// second constructor accepts an OverflowWrap member directly.
/// </summary>
internal class OverflowWrapProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.OverflowWrap> {
	internal OverflowWrapProperty(CssValue keyword, System.Collections.Generic.IList<CssValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap, keyword, values) {
	}

	internal OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap, value) {
	}

	private OverflowWrapProperty() {
	}

	/// <summary>
	/// Returns an instance made through the private parameterless constructor, with no type or
	/// value set.
	/// </summary>
	protected override CssProperty<CssValue3<LanvoDex.General.Paper.Css.Model.OverflowWrap>> CreateDefault() {
		return new OverflowWrapProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static OverflowWrapProperty CreateNormal() {
		return new OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal);
	}
}
