using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Enum-backed text-space-collapse property; parsing is inherited from StructCssProperty, and this
/// class supplies the property type, a blank instance for CreateEmpty23 and a default of Collapse.
/// </summary>
internal class TextSpaceCollapseProperty : StructCssProperty<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>
{
	internal TextSpaceCollapseProperty(CssTokenReader A_0, IList<CssTokenReader> A_1)
		: base(PropertyType.TextSpaceCollapse, A_0, A_1)
	{
	}

	internal TextSpaceCollapseProperty(TextSpaceCollapse A_0)
		: base(PropertyType.TextSpaceCollapse, A_0)
	{
	}

	private TextSpaceCollapseProperty()
	{
	}

	protected override TypedCssProperty<EnumPropertyValue<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>> CreateEmpty23()
	{
		return new TextSpaceCollapseProperty();
	}

	/// <summary>
	/// The default instance holds TextSpaceCollapse.Collapse and is built through the value
	/// constructor, not the private one.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static TextSpaceCollapseProperty CreateDefault()
	{
		return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse);
	}
}
