/// <summary>
/// Ties the JustifyContent enumeration to its property type, built either from parsed terms or
/// directly from an enum value. The base enum property handles parsing, and the private constructor
/// lets CreateInstance produce a blank copy.
/// </summary>
internal class JustifyContentProperty : CssEnumProperty<global::LanvoDex.General.Paper.Css.Model.JustifyContent>
{
	internal JustifyContentProperty(CssTerm nameTerm, global::System.Collections.Generic.IList<CssTerm> terms)
		: base(global::LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, nameTerm, terms)
	{
	}

	internal JustifyContentProperty(global::LanvoDex.General.Paper.Css.Model.JustifyContent value)
		: base(global::LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, value)
	{
	}

	private JustifyContentProperty()
	{
	}

	protected override CssProperty<CssEnumValue<global::LanvoDex.General.Paper.Css.Model.JustifyContent>> CreateInstance()
	{
		return new JustifyContentProperty();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static JustifyContentProperty CreateDefault()
	{
		// The default value is FlexStart, and each call builds a new property.
		return new JustifyContentProperty(global::LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart);
	}
}
