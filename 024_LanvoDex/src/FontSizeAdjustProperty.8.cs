/*
 * Models the font-size-adjust CSS property on PropertyBase, holding a CssValue2 built directly or
 * read from a list of raw CssValue3 values.
 */
using LanvoDex.General.Paper.Css.Model;

internal class FontSizeAdjustProperty : PropertyBase<CssValue2> {
	internal FontSizeAdjustProperty(CssValue3 value, System.Collections.Generic.IList<CssValue3> values) : base(PropertyType.FontSizeAdjust, value, values) {}
	internal FontSizeAdjustProperty(CssValue2 value) : base(PropertyType.FontSizeAdjust, value) {}
	private FontSizeAdjustProperty() {}
	/// <summary>
	/// Reads the raw values through a ValueReader seeded with ivg() and wraps the acdd() result in
	/// a new CssValue2.
	/// </summary>
	internal override CssValue2 __n6b86b273ff34fce19d6b804e(System.Collections.Generic.IList<CssValue3> values) {
			var result = new ValueReader(ivg(), values);
			return new CssValue2(result.acdd());
	}
	/// <summary>
	/// Returns a new instance made by the private parameterless constructor.
	/// </summary>
	protected override PropertyBase<CssValue2> __n6b86b273ff34fce19d6b804e()
	{

		return new FontSizeAdjustProperty();
	}
	/// <summary>
	/// Builds the property from CssValue2.iwz().
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
public static FontSizeAdjustProperty tth()
	{
		return new FontSizeAdjustProperty(CssValue2.iwz());
	}
}
