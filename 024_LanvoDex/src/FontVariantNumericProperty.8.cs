/*
 * Holds the CSS font-variant-numeric value as an enum. It is parsed by the enum property base from
 * a name token and value tokens, or built directly from an enum value. CreateProperty returns a
 * blank instance, and CreateDefault yields Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantNumericProperty : CssEnumProperty<FontVariantNumeric>
{
	internal FontVariantNumericProperty(ComponentValue name, IList<ComponentValue> values)
		: base(PropertyType.FontVariantNumeric, name, values)
	{
	}

	internal FontVariantNumericProperty(FontVariantNumeric value)
		: base(PropertyType.FontVariantNumeric, value)
	{
	}

	private FontVariantNumericProperty()
	{
	}

	protected override CssProperty<CssValue<FontVariantNumeric>> CreateProperty()
	{
		return new FontVariantNumericProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static FontVariantNumericProperty CreateDefault()
	{
		return new FontVariantNumericProperty(FontVariantNumeric.Normal);
	}
}
