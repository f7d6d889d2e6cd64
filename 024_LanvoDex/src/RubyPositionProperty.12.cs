/// <summary>
/// Models the ruby-position CSS property, holding a RubyPosition that the base class stores inside
/// a ValueBox, as the CreateBlank return type shows. Instances come from parsed CssValue input or
/// from a position given directly.
/// </summary>
internal class RubyPositionProperty : CssProperty<LanvoDex.General.Paper.Css.Model.RubyPosition> {
	internal RubyPositionProperty(CssValue value, System.Collections.Generic.IList<CssValue> values)
	: base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, value, values) {
	}

	internal RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition position)
	: base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, position) {
	}

	private RubyPositionProperty()
	: base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, LanvoDex.General.Paper.Css.Model.RubyPosition.Before) {
	}

	/// <summary>
	/// Blank instances start at Before, the same value CreateBefore returns.
	/// </summary>
	protected override CssProperty2<ValueBox<LanvoDex.General.Paper.Css.Model.RubyPosition>> CreateBlank() {
		return new RubyPositionProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static RubyPositionProperty CreateBefore() {
		return new RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition.Before);
	}
}
