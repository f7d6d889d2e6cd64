/*
 * Turns raw image bytes into strings as SVG, a data URI or text.
 */
using LanvoDex.General.Paper.Svg;

internal interface IImageEncoder
{
	string EncodeSvg(byte[] data, SvgImageType type, string size);

	string EncodeDataUri(byte[] data, string mime);

	string EncodeText(byte[] data, string mime);
}
