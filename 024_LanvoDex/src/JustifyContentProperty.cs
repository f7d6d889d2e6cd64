/*
 * Wraps the justify-content keyword as an enum-backed property. Parsing comes from the
 * StructCssProperty base, and this class supplies only the property type, a blank instance and the
 * default.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class JustifyContentProperty : StructCssProperty<LanvoDex.General.Paper.Css.Model.JustifyContent>
{
	internal JustifyContentProperty(CssTokenReader A_0, IList<CssTokenReader> A_1)
		: base(PropertyType.JustifyContent, A_0, A_1)
	{
	}

	internal JustifyContentProperty(JustifyContent A_0)
		: base(PropertyType.JustifyContent, A_0)
	{
	}

	private JustifyContentProperty()
	{
	}

	/// <summary>
	/// Uses the private parameterless constructor, so this class sets no type or value on the copy.
	/// </summary>
	protected override TypedCssProperty<EnumPropertyValue<LanvoDex.General.Paper.Css.Model.JustifyContent>> CreateEmpty27()
	{
		return new JustifyContentProperty();
	}

	/// <summary>
	/// The default instance holds JustifyContent.FlexStart.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static JustifyContentProperty CreateDefault()
	{
		return new JustifyContentProperty(JustifyContent.FlexStart);
	}
}
