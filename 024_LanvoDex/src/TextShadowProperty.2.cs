/*
 * Defines the text-shadow CSS property: parsing wraps the whole token list in a ShadowValue, the
 * private constructor backs the factory override that makes blank instances, and CreateDefault
 * starts from ShadowValue.abuy().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class TextShadowProperty : CssProperty<ShadowValue>
{
	internal TextShadowProperty(ComponentValue2 stylesheet, IList<ComponentValue2> properties) : base(PropertyType.TextShadow, stylesheet, properties) { }
	internal TextShadowProperty(ShadowValue initialValue) : base(PropertyType.TextShadow, initialValue) { }
	private TextShadowProperty() { }
	internal override ShadowValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> properties)
	{
		// An empty token list raises a CssParseException built from ilz() instead of yielding a
		// ShadowValue.
		if (properties.Count == 0)
		{
			throw new CssParseException(this.ilz());
		}
		return new ShadowValue(properties);
	}

	protected override CssProperty<ShadowValue> __n5feceb66ffc86f38d952786c() {
		return new TextShadowProperty();
	}

	public static TextShadowProperty CreateDefault
	{
		get
		{
			return new TextShadowProperty(ShadowValue.abuy());
		}
	}
}
