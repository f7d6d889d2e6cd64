/*
 * Defines align-content as an enum-valued style property, built either from a token and a token
 * list or directly from an AlignContent value, with Stretch as the value DefaultValue supplies.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Represent a property of type align-content.<br />
///     Initial: stretch
/// </summary>
internal class AlignContentProperty : EnumProperty<AlignContent>
{
	internal AlignContentProperty(TokenReader token, IList<TokenReader> list)
		: base(PropertyType.AlignContent, token, list)
	{
	}

	internal AlignContentProperty(AlignContent value)
		: base(PropertyType.AlignContent, value)
	{
	}

	private AlignContentProperty()
	{
	}

	/// <summary>
	/// Returns a bare instance from the private constructor; no property type or value is set here.
	/// </summary>
	protected override TypedStyleProperty<EnumPropertyValue<AlignContent>> CreateInstance()
	{
		return new AlignContentProperty();
	}

	[SpecialName]
	public static AlignContentProperty DefaultValue()
	{
		return new AlignContentProperty(AlignContent.Stretch);
	}
}
