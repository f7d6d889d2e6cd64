/*
 * Ties the FontVariantNumeric property type to its enum through CssEnumProperty; no ParseValue is
 * overridden here, so turning tokens into a value is left to the base class. CreateInstance
 * supplies an empty instance and CreateNormal builds the property set to
 * FontVariantNumeric.Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantNumericProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.FontVariantNumeric>
{
	internal FontVariantNumericProperty(CssNode nameToken, IList<CssNode> valueTokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantNumeric, nameToken, valueTokens)
	{
	}

	internal FontVariantNumericProperty(LanvoDex.General.Paper.Css.Model.FontVariantNumeric value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantNumeric, value)
	{
	}

	private FontVariantNumericProperty()
	{
	}

	protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.FontVariantNumeric>> CreateInstance()
	{
		return new FontVariantNumericProperty();
	}

	public static FontVariantNumericProperty CreateNormal()
	{
		return new FontVariantNumericProperty(LanvoDex.General.Paper.Css.Model.FontVariantNumeric.Normal);
	}
}
