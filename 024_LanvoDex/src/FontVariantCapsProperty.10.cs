/*
 * Holds the CSS font-variant-caps value as an enum. The generic enum property base does the
 * parsing when this is built from a name token and value tokens. CreateProperty supplies a blank
 * instance through the private constructor, and CreateDefault returns Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantCapsProperty : CssEnumProperty<FontVariantCaps>
{
	internal FontVariantCapsProperty(ComponentValue name, IList<ComponentValue> values)
		: base(PropertyType.FontVariantCaps, name, values)
	{
	}

	internal FontVariantCapsProperty(FontVariantCaps value)
		: base(PropertyType.FontVariantCaps, value)
	{
	}

	private FontVariantCapsProperty()
	{
	}

	protected override CssProperty<CssValue<FontVariantCaps>> CreateProperty()
	{
		return new FontVariantCapsProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static FontVariantCapsProperty CreateDefault()
	{
		return new FontVariantCapsProperty(FontVariantCaps.Normal);
	}
}
