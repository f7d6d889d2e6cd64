/*
 * Enum-valued property tied to PropertyType.FontVariantCaps. It is built either from a parsed
 * token list or straight from a FontVariantCaps member, and CreateNormal gives one holding Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantCapsProperty : EnumPropertyBase<FontVariantCaps>
{
	internal FontVariantCapsProperty(ComponentValue value, IList<ComponentValue> tokens) : base(PropertyType.FontVariantCaps, value, tokens)
	{
	}

	internal FontVariantCapsProperty(FontVariantCaps value) : base(PropertyType.FontVariantCaps, value)
	{
	}

	private FontVariantCapsProperty()
	{
	}

	/// <summary>
	/// Overriding the base factory makes blank copies keep this concrete type.
	/// </summary>
	protected override PropertyBase<EnumValue<FontVariantCaps>> CreateEmpty()
	{
		return new FontVariantCapsProperty();
	}

	public static FontVariantCapsProperty CreateNormal()
	{
		return new FontVariantCapsProperty(FontVariantCaps.Normal);
	}
}
