using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// Implementation of the 'volume' property.
/// </summary>
internal class VolumeProperty: CssPropertyBase<CssVolume> {
	internal VolumeProperty(CssToken2 token, IList<CssToken2> values): base(PropertyType.Volume, token, values) {
	}

	internal VolumeProperty(CssVolume value): base(PropertyType.Volume, value) {
	}

	private VolumeProperty() {
	}

	/// <summary>
	/// Parses the tokens.
	/// </summary>
	/// <param name="values">The tokens.</param>
	/// <returns>The specified value as a volume instance.</returns>
	/// <exception cref="T:CssSyntaxException">Thrown when the tokens are not
	/// correctly formatted.</exception>
	internal override CssVolume ParseValue(IList<CssToken2> values) {
		CssLength3 value;
		Volume keyword;

		var helper = new CssValueParser(this.jtl(), values);
		TokenType type = helper.adxo().zdu();

		// percentage or number
		if (type == TokenType.Number || type == TokenType.ValuePercent) {
			// Numbers and percentages share one path; anything the number parser rejects is a
			// syntax error.
			if (!new NumberValueParser(true).__n5feceb66ffc86f38d952786c(helper.adxo(), out value)) {
				throw new CssSyntaxException(helper.adxo());
			}
			// Bounds are inclusive, so 0 and 100 pass and 100.5 or -1 throw.
			if (value.kdt() < 0 || value.kdt() > 100) {
				throw new CssSyntaxException(helper.adxo());
			}
			return new CssVolume(helper.adxo(), value);
		}

		// keyword
		var ret = new StructResolver<Volume>();
		// Any other token must resolve to a named volume keyword, or the value is rejected.
		if (ret.__n5feceb66ffc86f38d952786c(helper.adxo(), out keyword)) {
			return new CssVolume(helper.adxo(), keyword);
		}

		// everything else
		throw new CssSyntaxException(helper.adxo());
	}

	protected override CssPropertyBase<CssVolume> CreateEmpty() {
		return new VolumeProperty();
	}
	#region Static Members
	[System.Runtime.CompilerServices.SpecialName]
	static public VolumeProperty CreateDefault() {
		// The default volume comes from the shared CssVolume default rather than a fixed number.
		return new VolumeProperty(CssVolume.aqtp());
	}
	#endregion
}
