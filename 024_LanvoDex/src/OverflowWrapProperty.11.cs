/// <summary>
/// Models overflow-wrap as an enum-valued property, created from a CSS term with its values or from
/// an OverflowWrap member.
/// </summary>
internal class OverflowWrapProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.OverflowWrap> {
	internal OverflowWrapProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap, term, values) {
	}

	internal OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap, value) {
	}

	private OverflowWrapProperty() {
	}

	/// <summary>
	/// Supplies the base class with an empty instance of this concrete type.
	/// </summary>
	protected override ValuePropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.OverflowWrap>> CreateInstance() {
		return new OverflowWrapProperty();
	}

	/// <summary>
	/// Builds a property holding OverflowWrap.Normal through the value constructor, with no terms
	/// parsed.
	/// </summary>
	public static OverflowWrapProperty CreateNormal() {
		return new OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal);
	}
}
