/*
 * Holds a FontVariantCaps enum value as a property. It is built from parsed component values or
 * from a given value, with Normal as the default; the private constructor is used only by
 * CreateInstance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantCapsProperty : CssEnumProperty<FontVariantCaps> {
	internal FontVariantCapsProperty(ComponentValue value, IList<ComponentValue> values) : base(PropertyType.FontVariantCaps, value, values) {
	}

	internal FontVariantCapsProperty(FontVariantCaps value) : base(PropertyType.FontVariantCaps, value) {
	}


	private FontVariantCapsProperty() { }

	protected override PropertyBase<CssPropertyValue<FontVariantCaps>> CreateInstance() {
		return new FontVariantCapsProperty();
	}

	public static FontVariantCapsProperty CreateNormal() {
		return new FontVariantCapsProperty(FontVariantCaps.Normal);
	}
}
