/// <summary>
/// Enum-backed ruby-position property. Parsing of keyword tokens is left to CssEnumProperty, and a
/// second constructor accepts a RubyPosition member directly.
/// </summary>
internal class RubyPositionProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.RubyPosition> {
	internal RubyPositionProperty(CssValue keyword, System.Collections.Generic.IList<CssValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, keyword, values) {
	}

	internal RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, value) {
	}

	private RubyPositionProperty() {
	}

	/// <summary>
	/// Returns an instance made through the private parameterless constructor, with no type or
	/// value set.
	/// </summary>
	protected override CssProperty<CssValue3<LanvoDex.General.Paper.Css.Model.RubyPosition>> CreateDefault() {
		return new RubyPositionProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static RubyPositionProperty CreateBefore() {
		return new RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition.Before);
	}
}
