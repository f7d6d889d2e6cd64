/*
 * Builds on the padded encoder with totalLength 19 and makes sure the stripped text starts with a
 * given string before adding two insertions. Since base.Decode calls PrepareText, the text is then
 * stripped, padded and given insertions a second time.
 */
using System;
using GaldeVik.WebUI;

internal class PrefixedTextEncoder : PaddedTextEncoder {
	internal PrefixedTextEncoder(BarcodeControl control) : base(control) {
		totalLength = 19;
	}

	private string PrepareWithPrefix(string value) {
		string text = EncodingTables.StripAndPad(value, BarCodeHtmlHelper.DecodeString("", 5), totalLength);
		// If the prefix is missing, it is prepended and StripAndPad runs again on the longer text.
		if (!text.StartsWith(BarCodeHtmlHelper.DecodeString("", 5))) {
			text = BarCodeHtmlHelper.DecodeString("", 5) + text;
			text = EncodingTables.StripAndPad(text, BarCodeHtmlHelper.DecodeString("", 5), totalLength);
		}
		text = text.Insert(0, BarCodeHtmlHelper.DecodeString("", 5));
		return text.Insert(3, BarCodeHtmlHelper.DecodeString("", 5));
	}

	internal override string Decode(string value) {
		return base.Decode(PrepareWithPrefix(value));
	}
}
