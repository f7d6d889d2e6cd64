/*
 * Prepares text with EncodingTables.StripAndPad at totalLength, inserts a string at index 0 and
 * index 3, then runs the result through the inherited Transform.
 */
using GaldeVik.WebUI;

internal class PaddedTextEncoder : BarcodeEncoder6 {
	/// <summary>
	/// This is the length passed to StripAndPad; it is 13 here and a subclass sets it to 19.
	/// </summary>
	internal int totalLength;

	internal PaddedTextEncoder(BarcodeControl control) : base(control) {
		totalLength = 13;
	}

	internal string PrepareText(string value) {
		string text = EncodingTables.StripAndPad(value, BarCodeHtmlHelper.DecodeString("", 12), totalLength);
		text = text.Insert(0, BarCodeHtmlHelper.DecodeString("", 12));
		return text.Insert(3, BarCodeHtmlHelper.DecodeString("", 12));
	}

	internal override string Decode(string value) {
		return Transform(PrepareText(value), true);
	}
}
