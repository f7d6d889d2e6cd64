/*
 * Parses letter-spacing into a CssLength, and supplies a default from CssLength.xga().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Represent property letter-spacing.
/// </summary>
internal class LetterSpacingProperty: CssPropertyBase<CssLength> {
	internal LetterSpacingProperty(CssToken2 token, IList<CssToken2> values): base(PropertyType.LetterSpacing, token, values) {
	}

	internal LetterSpacingProperty(CssLength value): base(PropertyType.LetterSpacing, value) {
	}

	private LetterSpacingProperty() {
	}

	/// <summary>
	/// The order matters: adxq() runs first, then the result of adxp() is passed to jtm on this
	/// property, and only then is the length built from the token that adxo() returns.
	/// </summary>
	internal override CssLength ParseValue(IList<CssToken2> values) {
		var helper = new CssValueParser(this.jtl(), values);
		helper.adxq();
		this.jtm(helper.adxp());
		var ret = new CssLength(helper.adxo());
		return ret;
	}

	protected override CssPropertyBase<CssLength> CreateEmpty() {
		return new LetterSpacingProperty();
	}
	#region Static Members

	[System.Runtime.CompilerServices.SpecialName]
	static public LetterSpacingProperty CreateDefault() {
		return new LetterSpacingProperty(CssLength.xga());
	}
	#endregion
}
