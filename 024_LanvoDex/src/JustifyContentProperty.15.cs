/// <summary>
/// Models justify-content as an enum-valued property, built either by the base class from a CSS
/// term and its values or directly from a JustifyContent member, with a factory for FlexStart.
/// </summary>
internal class JustifyContentProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.JustifyContent> {
	internal JustifyContentProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, term, values) {
	}

	internal JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, value) {
	}

	private JustifyContentProperty() {
	}

	/// <summary>
	/// Gives the base class a blank instance of this exact subclass through the private
	/// parameterless constructor.
	/// </summary>
	protected override ValuePropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.JustifyContent>> CreateInstance() {
		return new JustifyContentProperty();
	}

	public static JustifyContentProperty CreateFlexStart() {
		return new JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart);
	}
}
