/*
 * Prepares text by running StripAndPad with length 9 and prepending a decoded prefix, then hands
 * it to the base renderer's Decode.
 */
using System.Runtime.CompilerServices;

internal class PrefixedEncoder : BarcodeTextRenderer
{
	internal PrefixedEncoder(BarcodeControl control) : base(control)
	{
	}

	internal override string Decode(string value)
	{
		return base.Decode(PrepareText(value));
	}

	internal static string PrepareText(string value)
	{
		const int prefixKey = 6;
		string text = EncodingTables.StripAndPad(value, EncodingTables.StartPattern, 9);
		return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", prefixKey) + text;
	}
}
