/// <summary>
/// An enum-valued property fixed to PropertyType.RubyAlign, built from parsed component values or a
/// direct RubyAlign value.
/// </summary>
internal class RubyAlignProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.RubyAlign> {
	internal RubyAlignProperty(ComponentValue A_0, System.Collections.Generic.IList<ComponentValue> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyAlign, A_0, A_1) {
	}

	internal RubyAlignProperty(LanvoDex.General.Paper.Css.Model.RubyAlign A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyAlign, A_0) {
	}

	private RubyAlignProperty() {
	}

	/// <summary>
	/// Supplies a blank instance of this concrete type through the private parameterless
	/// constructor.
	/// </summary>
	protected override CssProperty<CssValue<LanvoDex.General.Paper.Css.Model.RubyAlign>> CreateNew() {
		return new RubyAlignProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static RubyAlignProperty AutoAlign() {
		return new RubyAlignProperty(LanvoDex.General.Paper.Css.Model.RubyAlign.Auto);
	}
}
