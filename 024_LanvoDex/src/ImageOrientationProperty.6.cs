/*
 * Parses image-orientation into a CssOrientation, and supplies a default built from
 * CssOrientation.ablo().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Property 'image-orientation'.
/// </summary>
internal class ImageOrientationProperty: CssPropertyBase<CssOrientation> {
	internal ImageOrientationProperty(CssToken2 token, IList<CssToken2> values): base(PropertyType.ImageOrientation, token, values) {
	}

	internal ImageOrientationProperty(CssOrientation value): base(PropertyType.ImageOrientation, value) {
	}

	private ImageOrientationProperty() {
	}

	/// <summary>
	/// adxq() is called on the parser before the token from adxo() is read. Unlike letter-spacing,
	/// the result of adxp() is not handed to jtm.
	/// </summary>
	internal override CssOrientation ParseValue(IList<CssToken2> values) {
		var helper = new CssValueParser(this.jtl(), values);
		helper.adxq();
		return new CssOrientation(helper.adxo());
	}

	protected override CssPropertyBase<CssOrientation> CreateEmpty() {
		return new ImageOrientationProperty();
	}
	#region Static Members

	/// <summary>
	/// Each call builds a new instance. The parameterless constructor is reserved for CreateEmpty.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	static public ImageOrientationProperty CreateDefault() {
		return new ImageOrientationProperty(CssOrientation.ablo());
	}
	#endregion
}
