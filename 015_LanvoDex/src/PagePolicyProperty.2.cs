/*
 * Defines the page policy property as an enum-valued property over PagePolicy, built from tokens
 * or a given value, with Start as its default.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Represent a property of type page policy.<br />
///     Initial: start
/// </summary>
internal class PagePolicyProperty : EnumProperty<PagePolicy>
{
	internal PagePolicyProperty(TokenReader token, IList<TokenReader> list)
		: base(PropertyType.PagePolicy, token, list)
	{
	}

	internal PagePolicyProperty(PagePolicy value)
		: base(PropertyType.PagePolicy, value)
	{
	}

	private PagePolicyProperty()
	{
	}

	/// <summary>
	/// Yields a bare instance via the private constructor, carrying no type or value.
	/// </summary>
	protected override TypedStyleProperty<EnumPropertyValue<PagePolicy>> CreateInstance()
	{
		return new PagePolicyProperty();
	}

	[SpecialName]
	public static PagePolicyProperty DefaultValue()
	{
		return new PagePolicyProperty(PagePolicy.Start);
	}
}
