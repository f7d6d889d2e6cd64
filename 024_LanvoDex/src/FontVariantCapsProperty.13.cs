/*
 * Ties the FontVariantCaps property type to its enum through CssEnumProperty; no ParseValue is
 * overridden here, so turning tokens into a value is left to the base class. CreateInstance
 * supplies an empty instance and CreateNormal builds the property set to FontVariantCaps.Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantCapsProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.FontVariantCaps>
{
	internal FontVariantCapsProperty(CssNode nameToken, IList<CssNode> valueTokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantCaps, nameToken, valueTokens)
	{
	}

	internal FontVariantCapsProperty(LanvoDex.General.Paper.Css.Model.FontVariantCaps value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantCaps, value)
	{
	}

	private FontVariantCapsProperty()
	{
	}

	protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.FontVariantCaps>> CreateInstance()
	{
		return new FontVariantCapsProperty();
	}

	public static FontVariantCapsProperty CreateNormal()
	{
		return new FontVariantCapsProperty(LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal);
	}
}
