/*
 * Parses nav-index as a number that must be greater than zero. The default is built from
 * CssToken2.zdw() and BleedValue.aloh().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Property 'nav-index'.
/// </summary>
internal class NavIndexProperty: CssPropertyBase<CssNumberValue> {
	internal NavIndexProperty(CssToken2 token, IList<CssToken2> values): base(PropertyType.NavIndex, token, values) {
	}

	/// <summary>
	/// This constructor is private, so outside code can get a value-built instance only through
	/// CreateDefault.
	/// </summary>
	private NavIndexProperty(CssNumberValue value): base(PropertyType.NavIndex, value) {
	}

	private NavIndexProperty() {
	}

	/// <summary>
	/// Unlike the other parsers here, this one never calls adxq(). A value of 0 or -3, as read by
	/// kdt(), throws; 1 passes.
	/// </summary>
	internal override CssNumberValue ParseValue(IList<CssToken2> values) {
		var helper = new CssValueParser(this.jtl(), values);
		var ret = new CssNumberValue(helper.adxo());
		if (ret.jva().kdt() <= 0) {
			throw new CssSyntaxException(helper.adxo());
		}
		return ret;
	}

	protected override CssPropertyBase<CssNumberValue> CreateEmpty() {
		return new NavIndexProperty();
	}
	#region Static Members

	[System.Runtime.CompilerServices.SpecialName]
	static internal NavIndexProperty CreateDefault() {
		return new NavIndexProperty(new CssNumberValue(CssToken2.zdw(), BleedValue.aloh()));
	}
	#endregion
}
