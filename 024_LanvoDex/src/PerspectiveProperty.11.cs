/*
 * Holds a perspective value as a CssValue3. ParseValue passes the extracted value and the
 * remaining component values to PerspectiveParser and wraps its ActualValue, and CreateDefault
 * uses CssValue3.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PerspectiveProperty : PropertyBase<CssValue3> {
	internal PerspectiveProperty(ComponentValue value, IList<ComponentValue> values)
		: base(PropertyType.Perspective, value, values) {
	}

	internal PerspectiveProperty(CssValue3 value)
		: base(PropertyType.Perspective, value) {
	}

	private PerspectiveProperty() {
	}


	internal override CssValue3 ParseValue(IList<ComponentValue> values) {
		PerspectiveParser p = new PerspectiveParser(ExtractedValue, values);
		return new CssValue3(p.ActualValue);
	}

	protected override PropertyBase<CssValue3> CreateInstance() {
		return new PerspectiveProperty();
	}

	public static PerspectiveProperty CreateDefault() {
		return new PerspectiveProperty(CssValue3.None);
	}
}
