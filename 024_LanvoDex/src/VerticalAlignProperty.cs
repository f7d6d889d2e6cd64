/*
 * Defines the vertical-align CSS property with constructors and a factory only; no parsing method
 * is overridden, so parsing is whatever the CssProperty<VerticalAlignValue> base provides.
 * CreateDefault wraps VerticalAlignValue.abua().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class VerticalAlignProperty : CssProperty<VerticalAlignValue> {
	internal VerticalAlignProperty(ComponentValue2 stylesheet, IList<ComponentValue2> properties) : base(PropertyType.VerticalAlign, stylesheet, properties) { }
	internal VerticalAlignProperty(VerticalAlignValue initialValue) : base(PropertyType.VerticalAlign, initialValue) { }
	private VerticalAlignProperty() { }

	/// <summary>
	/// Uses the private constructor to give the base a blank instance.
	/// </summary>
	protected override CssProperty<VerticalAlignValue> __n5feceb66ffc86f38d952786c() {
		return new VerticalAlignProperty();
	}

	public static VerticalAlignProperty CreateDefault {
		get {
			return new VerticalAlignProperty(VerticalAlignValue.abua());
		}
	}
}
