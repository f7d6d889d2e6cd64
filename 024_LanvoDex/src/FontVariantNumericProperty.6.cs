/*
 * Defines the font-variant-numeric property, which is built from parsed values or from a given
 * enum value and defaults to Normal. The private empty constructor is used only by CreateInstance,
 * which returns a blank instance to the base class.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantNumericProperty : CssProperty<FontVariantNumeric>
{
	internal FontVariantNumericProperty(CssValue value, System.Collections.Generic.IList<CssValue> values)
		: base(PropertyType.FontVariantNumeric, value, values) { }

	internal FontVariantNumericProperty(FontVariantNumeric value)
		: base(PropertyType.FontVariantNumeric, value) { }

	private FontVariantNumericProperty() { }

	protected override CssProperty2<ValueBox<FontVariantNumeric>> CreateInstance() => new FontVariantNumericProperty();

	[SpecialName]
	public static FontVariantNumericProperty CreateDefault() => new FontVariantNumericProperty(FontVariantNumeric.Normal);
}
