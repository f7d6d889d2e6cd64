/*
 * Defines flex-wrap as an enum-valued property over FlexWrap, built from tokens or a given value,
 * with Nowrap supplied by DefaultValue.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Represent a property of type flex-wrap.<br />
///     Initial: nowrap
/// </summary>
internal class FlexWrapProperty : EnumProperty<FlexWrap>
{
	internal FlexWrapProperty(TokenReader token, IList<TokenReader> list)
		: base(PropertyType.FlexWrap, token, list)
	{
	}

	internal FlexWrapProperty(FlexWrap value)
		: base(PropertyType.FlexWrap, value)
	{
	}

	private FlexWrapProperty()
	{
	}

	/// <summary>
	/// Returns an empty instance from the private constructor; the type and value are left unset
	/// here.
	/// </summary>
	protected override TypedStyleProperty<EnumPropertyValue<FlexWrap>> CreateInstance()
	{
		return new FlexWrapProperty();
	}

	[SpecialName]
	public static FlexWrapProperty DefaultValue()
	{
		return new FlexWrapProperty(FlexWrap.Nowrap);
	}
}
