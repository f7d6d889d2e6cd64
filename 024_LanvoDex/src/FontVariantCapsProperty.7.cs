/*
 * Defines the font-variant-caps property, which is built from parsed values or from a given enum
 * value and defaults to Normal. The private empty constructor is used only by CreateInstance,
 * which returns a blank instance to the base class.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantCapsProperty : CssProperty<FontVariantCaps>
{
	internal FontVariantCapsProperty(CssValue value, System.Collections.Generic.IList<CssValue> values)
		: base(PropertyType.FontVariantCaps, value, values) { }

	internal FontVariantCapsProperty(FontVariantCaps value)
		: base(PropertyType.FontVariantCaps, value) { }

	private FontVariantCapsProperty() { }

	protected override CssProperty2<ValueBox<FontVariantCaps>> CreateInstance() => new FontVariantCapsProperty();

	[SpecialName]
	public static FontVariantCapsProperty CreateDefault() => new FontVariantCapsProperty(FontVariantCaps.Normal);
}
