/*
 * Enum-backed overflow-wrap property whose parsing comes from the StructCssProperty base; this
 * class adds only the property type, a blank instance and a default of Normal.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class OverflowWrapProperty : StructCssProperty<LanvoDex.General.Paper.Css.Model.OverflowWrap>
{
	internal OverflowWrapProperty(CssTokenReader A_0, IList<CssTokenReader> A_1)
		: base(PropertyType.OverflowWrap, A_0, A_1)
	{
	}

	internal OverflowWrapProperty(OverflowWrap A_0)
		: base(PropertyType.OverflowWrap, A_0)
	{
	}

	private OverflowWrapProperty()
	{
	}

	/// <summary>
	/// The private parameterless constructor sets no type or value here.
	/// </summary>
	protected override TypedCssProperty<EnumPropertyValue<LanvoDex.General.Paper.Css.Model.OverflowWrap>> CreateEmpty17()
	{
		return new OverflowWrapProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static OverflowWrapProperty CreateDefault()
	{
		return new OverflowWrapProperty(OverflowWrap.Normal);
	}
}
