/*
 * Parses pitch-range as a plain number from 0 to 100, and defaults to the number 50.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// Property 'pitch-range'.
/// </summary>
internal class PitchRangeProperty: CssPropertyBase<CssNumberValue> {
	internal PitchRangeProperty(CssToken2 token, IList<CssToken2> values): base(PropertyType.PitchRange, token, values) {
	}

	private PitchRangeProperty() {
	}

	internal PitchRangeProperty(CssNumberValue value): base(PropertyType.PitchRange, value) {
	}

	internal override CssNumberValue ParseValue(IList<CssToken2> values) {
		CssLength3 r;

		var helper = new CssValueParser(this.jtl(), values);
		helper.adxq();
		this.jtm(helper.adxp());
		// Both checks must pass. The token type must be Number, so a percentage or a length is
		// refused even though it is numeric. NumberValueParser(true) must also be able to read the
		// token into r.
		if (helper.adxo().zdu() == TokenType.Number && new NumberValueParser(true).__n5feceb66ffc86f38d952786c(helper.adxo(), out r)) {
			// The bounds are inclusive: 0 and 100 are accepted, while 101 or -1 throw.
			if (r.kdt() > 100 || r.kdt() < 0) {
				throw new CssSyntaxException(helper.adxo());
			}
			return new CssNumberValue(helper.adxo(), r);
		}

		// Reached for any token that is not a Number, or that the number parser cannot read.
		throw new CssSyntaxException(helper.adxo());
	}

	protected override CssPropertyBase<CssNumberValue> CreateEmpty() {
		return new PitchRangeProperty();
	}
	#region Static Members

	[System.Runtime.CompilerServices.SpecialName]
	static public PitchRangeProperty CreateDefault() {
		return new PitchRangeProperty(new CssNumberValue(CssToken2.zdw(), new CssLength3(50, CssUnitType.Number)));
	}
	#endregion
}
