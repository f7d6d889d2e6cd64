/// <summary>
/// Binds the TextUnderlinePosition enum to its property type through EnumProperty, so no parse
/// override appears here. An instance is built from a name with component values or directly from
/// an enum member.
/// </summary>
internal class TextUnderlinePositionProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.TextUnderlinePosition> {
	internal TextUnderlinePositionProperty(ComponentValue2 name, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextUnderlinePosition, name, values) {
	}

	internal TextUnderlinePositionProperty(LanvoDex.General.Paper.Css.Model.TextUnderlinePosition value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextUnderlinePosition, value) {
	}

	private TextUnderlinePositionProperty() {
	}

	/// <summary>
	/// Returns an instance made by the private constructor, with no property type or value set in
	/// this class.
	/// </summary>
	protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.TextUnderlinePosition>> __n5feceb66ffc86f38d952786c()
        {
           return new TextUnderlinePositionProperty();
        }	
	
    [System.Runtime.CompilerServices.SpecialName]
    public static TextUnderlinePositionProperty CreateAuto()
        {
            return new TextUnderlinePositionProperty(LanvoDex.General.Paper.Css.Model.TextUnderlinePosition.Auto);
        }
}
