/// <summary>
/// Models text-space-collapse as an enum-valued property, built from a CSS term with its values or
/// from a TextSpaceCollapse member.
/// </summary>
internal class TextSpaceCollapseProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse> {
	internal TextSpaceCollapseProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, term, values) {
	}

	internal TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, value) {
	}

	private TextSpaceCollapseProperty() {
	}

	/// <summary>
	/// Hands the base class an empty instance of this concrete type via the private constructor.
	/// </summary>
	protected override ValuePropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>> CreateInstance() {
		return new TextSpaceCollapseProperty();
	}

	/// <summary>
	/// Builds a property holding TextSpaceCollapse.Collapse through the value constructor, without
	/// parsing any terms.
	/// </summary>
	public static TextSpaceCollapseProperty CreateCollapsed() {
		return new TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Collapse);
	}
}
