/*
 * Holds flex-direction as an enum value. There is no Parse override here, so token parsing comes
 * from StructCssProperty, and CreateInitial supplies Row.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class FlexDirectionProperty : StructCssProperty<FlexDirection>
{
	[SpecialName]
	public static FlexDirectionProperty CreateInitial()
	{
		return new FlexDirectionProperty(FlexDirection.Row);
	}

	internal FlexDirectionProperty(CssTokenReader name, IList<CssTokenReader> values) : base(PropertyType.FlexDirection, name, values)
	{
	}

	internal FlexDirectionProperty(FlexDirection value) : base(PropertyType.FlexDirection, value)
	{
	}

	private FlexDirectionProperty()
	{
	}

	/// <summary>
	/// The override's return type means StructCssProperty&lt;T&gt; is a TypedCssProperty of
	/// EnumPropertyValue&lt;T&gt;.
	/// </summary>
	protected override TypedCssProperty<EnumPropertyValue<FlexDirection>> CreateDefault()
	{
		return new FlexDirectionProperty();
	}
}
