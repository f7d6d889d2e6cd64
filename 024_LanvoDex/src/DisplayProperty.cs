/*
 * Models the display property as a typed property holding a DisplayValue, which Header builds
 * directly from the term list; its initial value is inline.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class DisplayProperty : TypedProperty<DisplayValue>
{
	internal DisplayProperty(TokenReader stringValue, IList<TokenReader> terms)
		: base(PropertyType.Display, stringValue, terms)
	{
	}

	internal DisplayProperty(DisplayValue value)
		: base(PropertyType.Display, value)
	{
	}

	private DisplayProperty()
	{
	}

	internal override DisplayValue Header(IList<TokenReader> terms)
	{
		return new DisplayValue(terms);
	}

	/// <summary>
	/// Supplies a blank instance through the private constructor, which passes nothing to the base.
	/// </summary>
	protected override TypedProperty<DisplayValue> CreateEmpty()
	{
		return new DisplayProperty();
	}

	public static DisplayProperty CreateInitial()
	{
		return new DisplayProperty(DisplayValue.CreateInline());
	}
}
