/// <summary>
/// Models ruby-position as an enum-valued property, built from a CSS term and values or from a
/// RubyPosition member.
/// </summary>
internal class RubyPositionProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.RubyPosition> {
	internal RubyPositionProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, term, values) {
	}

	internal RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, value) {
	}

	private RubyPositionProperty() {
	}

	/// <summary>
	/// Returns a blank instance of this subclass for the base class to use.
	/// </summary>
	protected override ValuePropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.RubyPosition>> CreateInstance() {
		return new RubyPositionProperty();
	}

	/// <summary>
	/// Builds a property holding RubyPosition.Before directly through the value constructor.
	/// </summary>
	public static RubyPositionProperty CreateBefore() {
		return new RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition.Before);
	}
}
